namespace Intel.STC.App
{
    /// <summary>
    /// Names an application to the service; AppTypeId is its GUID as text.
    /// </summary>
    public class STCApplicationId
    {
        public string AppTypeId { get; set; }
    }
}
