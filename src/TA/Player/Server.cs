using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Automation.Common;

namespace TA.Player
{
    /// <summary>
    /// Receives the task arguments that later starts of the player hand over through
    /// AsynchronousClient, and queues them for the task manager.
    /// </summary>
    public class Server
    {
        // The port AsynchronousClient uses when the configuration names none.
        private const int port = 8061;

        /// <summary>
        /// Listens at the address and configured port AsynchronousClient connects to: the host
        /// name's first address (127.0.0.1 where the host name maps to it). Program.ServerStarted becomes 1 once
        /// listening, or 2 when another instance already listens there. Each request's text goes
        /// to Program._arrivalTask and is echoed back; an empty request (the client's probe) is
        /// only closed.
        /// </summary>
        public void Start()
        {
            TcpListener listener;
            try
            {
                string portNumber = CommonMethods.ReadConfigurationSettings(Automation.Common.Configuration.ProductComponents.SAAA, "Configuration/Port/Default", "Number", port.ToString());
                IPAddress ipAddress = Dns.Resolve(Dns.GetHostName()).AddressList[0];
                listener = new TcpListener(ipAddress, string.IsNullOrEmpty(portNumber) ? port : Convert.ToInt32(portNumber));
                listener.Start();
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Information, "Request server not started, another instance listens. --> ", string.Empty, ex);
                Program.ServerStarted = 2;
                return;
            }
            Program.ServerStarted = 1;
            while (true)
            {
                try
                {
                    using (Socket handler = listener.AcceptSocket())
                    {
                        ClientStateObject state = new ClientStateObject();
                        state.WorkSocket = handler;
                        int bytesRead = handler.Receive(state.buffer);
                        while (bytesRead > 0)
                        {
                            state.TextBuilder.Append(Encoding.UTF8.GetString(state.buffer, 0, bytesRead));
                            bytesRead = handler.Available > 0 ? handler.Receive(state.buffer) : 0;
                        }
                        if (state.TextBuilder.Length > 0)
                        {
                            lock (Program._arrivalTask)
                            {
                                Program._arrivalTask.Add(state.TextBuilder.ToString());
                            }
                            handler.Send(Encoding.UTF8.GetBytes(state.TextBuilder.ToString()));
                        }
                        handler.Shutdown(SocketShutdown.Both);
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Exception while receiving a request. --> ", string.Empty, ex);
                }
            }
        }
    }
}
