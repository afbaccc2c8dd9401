using System;
using System.Text;
using Intel.STC.Api;
using Intel.STC.Net;

namespace STCChat
{
    /// <summary>
    /// The library's example: a chat gadget. Started alone it waits for an invitation; started
    /// with --sessionguid it invites that session. Each typed line goes to the peer, each line
    /// received is printed with its sender's name, and end of input disconnects.
    /// </summary>
    public static class Program
    {
        public static readonly Guid GadgetGuid = new Guid("{5C7A1E0B-3F62-4D8E-9A41-2B6D8F0C7E53}");

        public static void Main()
        {
            // The host's part: here the local service is the stand-in.
            STCServ.StandIn.Register();

            CommandLineParams clp = new CommandLineParams();
            STCAppRole role = clp.Role();
            Console.WriteLine(role == STCAppRole.SERVER ? "role: SERVER " + clp.SessionGuid : "role: " + role);
            STCSession local = STCUser.GetLocalSession();
            Console.WriteLine("local session: " + local.User.Name + " " + local.Guid);

            // A neighborhood of its own, so every session arrives after the handler is in place.
            STCNeighborhood neighborhood = new STCNeighborhood();
            neighborhood.DiscoveryEvent += (hood, session, type) =>
            {
                if (type == STCNeighborhoodUpdateType.ARRIVAL)
                    Console.WriteLine("arrived: " + session.User.Name + " " + session.Guid);
            };
            neighborhood.Start();
            neighborhood.FindUsers();

            Communicator communicator = new Communicator(GadgetGuid);
            communicator.CommStarted += session => Console.WriteLine("connected: " + session.User.Name);
            communicator.CommFailed += (session, action) => Console.WriteLine("not connected: " + action);
            communicator.MessageReceived += (sender, e) => Console.WriteLine(e.qu.User.Name + ": " + Encoding.UTF8.GetString(e.data));
            communicator.SessionDisconnect += (sender, e) => Console.WriteLine("disconnected: " + e.qsGuid);
            communicator.Start(clp);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                communicator.Send(Encoding.UTF8.GetBytes(line), 0, session => true);
            }
            // The service's objects are let go before the process ends.
            communicator.Disconnect();
            communicator.UnregisterGadget();
            neighborhood.Dispose();
        }
    }
}
