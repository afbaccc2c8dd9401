namespace Intel.STC.Api
{
  public partial class STCNeighborhood
  {
    partial class DiscoveryHandler
    {
      /// <summary>
      /// The subscription keeps the handler alive; it holds the neighborhood only weakly.
      /// </summary>
      public DiscoveryHandler(STCNeighborhood neighborhood, STCServLib.STCSessions sessions)
      {
        weakNeighborhood = new System.WeakReference(neighborhood);
        sessions.SessionUpdate += sessionUpdated;
      }
    }
  }
}
