// STCServ stand-in (not the service): manifests of the gadgets installed on this machine.
using System;
using System.IO;
using System.Linq;
using STCServLib;

namespace STCServ
{
    public class Registrar : STCRegistrar
    {
        public event _ISTCRegistrarEvents_ManifestReceivedEventHandler ManifestReceived;

        public string GetRemoteManifestByDevice(string deviceGUID, string gadgetGUID)
        {
            Guid device = new Guid(deviceGUID);
            bool published = StandIn.Records().Any(record => new Guid((string)record.Attribute("Device")) == device);
            return published ? Manifest(gadgetGUID) : "";
        }

        public string GetRemoteManifestBySession(string sessionGUID, string gadgetGUID)
        {
            return StandIn.Record(sessionGUID) != null ? Manifest(gadgetGUID) : "";
        }

        /// <summary>
        /// The manifest file the gadget installed, where STCGadget looks for it; "" if none.
        /// </summary>
        private static string Manifest(string gadgetGUID)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Intel", "STC", "Gadgets", new Guid(gadgetGUID).ToString("B") + ".manifest.xml");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }
    }
}
