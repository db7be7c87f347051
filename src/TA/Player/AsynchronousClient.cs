using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using Automation.Common;

namespace TA.Player
{
  public class AsynchronousClient
{
    // The port number for the remote device.
    private const int port = 8061;

    // ManualResetEvent instances signal completion.
    private static ManualResetEvent connectDone = new ManualResetEvent(false);
     private static ManualResetEvent sendDone = new ManualResetEvent(false);
     private static ManualResetEvent receiveDone = new ManualResetEvent(false);

     
    // The response from the remote device.
    private static String response = String.Empty;
    private string tmpStrArgs;
	private int iSAAATimeOut;
	
	// Method to check port availability
	private static bool IsPortAvailable(IPEndPoint ipEndPoint)
	{
		bool isAvailable = false;
	    TcpClient tcpClient = new TcpClient();
		try
		{
            tcpClient.Connect(ipEndPoint);
            if (tcpClient.Connected)
            {
                isAvailable = true;
                tcpClient.Close();
            }
		}
		catch
		{
            //Method will return false, if SAAA is not available.
            tcpClient.Close();
            tcpClient = null;
            GC.Collect();
            Thread.Sleep(100);
        }
		return isAvailable;
	}

    /// <summary>
    /// Sends args once to the agent on the first address of the local host and reads a single reply
    /// of at most 256 bytes. The reply is discarded.
    /// </summary>
    public static void StartClient(string args)
    {
			Socket sender = new Socket(AddressFamily.InterNetwork,
				SocketType.Stream, ProtocolType.Tcp);

			try
			{
				// Get Server IP Address
				IPHostEntry ipHostInfo = Dns.Resolve(Dns.GetHostName());
                IPAddress ipAddress = ipHostInfo.AddressList[0];
				IPEndPoint remoteEP;
                // Get SAAA port number from Config File
                string SAAAPortNumber = CommonMethods.ReadConfigurationSettings(Automation.Common.Configuration.ProductComponents.SAAA, "Configuration/Port/Default", "Number", port.ToString());

                // ReadConfigurationSettings is given port as its default, so an empty string is
                // the only case that falls back to 8061 directly. Any other non-numeric value
                // throws and is logged below.
                if (SAAAPortNumber.Equals(string.Empty))
				    remoteEP = new IPEndPoint(ipAddress,port);
                else
                    remoteEP = new IPEndPoint(ipAddress,Convert.ToInt32(SAAAPortNumber));

                bool isAvailable = false;
 				// NativeMethods.endtX1yie is only used as a difference against a limit of 30000.
 				// Once that limit is reached, StartClient returns silently without sending
 				// anything.
 				long now = NativeMethods.endtX1yie();
				long then;
				while (!isAvailable)
				{
					isAvailable = IsPortAvailable(remoteEP);
					then = NativeMethods.endtX1yie();
					// The limit is checked only after a probe, so a probe that blocks for a long
					// time can overrun it.
					if ((then - now) >= 30000)
					{
						sender.Close();
						return;
					}
				}

				// Connect the socket to the remote endpoint.
				sender.Connect(remoteEP);
				// Send test data to the remote device.
				byte[] msg = Encoding.UTF8.GetBytes(args);				
				sender.Send(msg);

                // Receive the response from the remote device.
                byte[] buffer = new byte[256];
                sender.Receive(buffer);

				sender.Shutdown(SocketShutdown.Both);
				sender.Close();
			}
			catch (Exception exception)
			{
				Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Exception occurred in while Starting Server. --> ", string.Empty, exception);
				// Shutdown is called only on a connected socket; Close always runs so the handle
				// is released.
				if (sender.Connected)
				{
					sender.Shutdown(SocketShutdown.Both);
				}
				sender.Close();
				Thread.Sleep(100);
			}
     }

      /// <summary>
      /// On a connect failure, this restarts the whole synchronous StartClient with tmpStrArgs
      /// instead of signalling connectDone.
      /// </summary>
      private void ConnectCallback(IAsyncResult ar) {            
         try {
            // Retrieve the socket from the state object.
            Socket client = (Socket) ar.AsyncState;

            // Complete the connection.
            client.EndConnect(ar);


			// Signal that the connection has been made.
            	connectDone.Set();
         } catch (Exception) {            
                   StartClient(tmpStrArgs);             
         }
         return;
      }

      private static void Receive(Socket client) {
          try {
              // Create the state object.
              ClientStateObject state = new ClientStateObject();
              state.WorkSocket = client;

             // Begin receiving the data from the remote device.
              client.BeginReceive(state.buffer, 0, 256, 0,
 new AsyncCallback(ReceiveCallback), state);
         } catch (Exception e) {
			Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Exception while receiving data. --> ", string.Empty, e);
		}
      }

      /// <summary>
      /// Appends chunks until the remote side returns 0 bytes, which means it closed the
      /// connection. Only then is response set and receiveDone signalled.
      /// </summary>
      private static void ReceiveCallback( IAsyncResult ar )
{
		try
		{
			// Retrieve the state object and the client socket 
			// from the asynchronous state object.
			ClientStateObject state = (ClientStateObject)ar.AsyncState;
			Socket client = state.WorkSocket;

			// Read data from the remote device.
			int bytesRead = client.EndReceive(ar);

			if (bytesRead > 0 )
			{
				// There might be more data, so store the data received so far.
				state.TextBuilder.Append(Encoding.ASCII.GetString(state.buffer,0,bytesRead));

				// Get the rest of the data.
				client.BeginReceive(state.buffer,0,256,0, new AsyncCallback(ReceiveCallback), state );
			}			
			else
			{
				// All the data has arrived; put it in response.
				if (state.TextBuilder.Length > 0)
				{
					response = state.TextBuilder.ToString();
				}
				// Signal that all bytes have been received.
				receiveDone.Set();				
			}
		}
		catch (Exception e)
		{
			Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Exception occured while processing Callback Recieveing Event. --> ", string.Empty, e);
		}
}

      /// <summary>
      /// Encodes as ASCII, while StartClient sends UTF-8, so non-ASCII text is sent differently by
      /// the two paths.
      /// </summary>
      private static void Send(Socket client, String data) {
         // Convert the string data to byte data using ASCII encoding.
         byte[] byteData = Encoding.ASCII.GetBytes(data);

         // Begin sending the data to the remote device.
         client.BeginSend(byteData, 0, byteData.Length, 0,
            new AsyncCallback(SendCallback), client);
      }

      private static void SendCallback(IAsyncResult ar) {
         try {
            // Retrieve the socket from the state object.
            Socket client = (Socket) ar.AsyncState;

            // Complete sending the data to the remote device.
            client.EndSend(ar);

            // Signal that all bytes have been sent.
            sendDone.Set();
         } catch (Exception e) {
            Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Exception occurred while sending data. --> ", string.Empty, e);
         }
      }      
   }
}
