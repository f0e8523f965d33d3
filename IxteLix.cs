using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Drawing;

namespace RalraRio
{
    public class IxteLix : System.Windows.Forms.Form
    {
        private TcpClient client;
        private bool tcpconnected = false;
        Queue<string> tcpQ = new Queue<string>();
        System.Windows.Forms.Timer tcptimer = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer tcpsendtimer = new System.Windows.Forms.Timer();
        string tcp_server = Properties.Settings.Default.tcp_server;
        int tcp_port = Properties.Settings.Default.tcp_port;

        private IPEndPoint serverEndPoint;

        public IxteLix()
        {
            InitializeComponent();
#if !ANDROID
            tcptimer.Interval = 30000;
            tcptimer.Tick += new EventHandler(tcptimer_Tick);
            tcptimer.Start();
            tcpsendtimer.Interval = 100;
            tcpsendtimer.Tick += new EventHandler(tcpsendtimer_Tick);
            tcpsendtimer.Start();
#endif
        }
        bool isConnected = InternetGetConnectedState(ref flags, 0);

        static IxteLix.InternetConnectionState_e flags;

        [FlagsAttribute]
        private enum InternetConnectionState_e : int
        {
            INTERNET_CONNECTION_MODEM = 0x1,
            INTERNET_CONNECTION_LAN = 0x2,
            INTERNET_CONNECTION_PROXY = 0x4,
            INTERNET_RAS_INSTALLED = 0x10,
            INTERNET_CONNECTION_OFFLINE = 0x20,
            INTERNET_CONNECTION_CONFIGURED = 0x40
        }
#if !ANDROID
        private NetworkStream clientStream;
        private System.Text.ASCIIEncoding encoder;


        [DllImport("wininet.dll", CharSet = CharSet.Auto)]
        static extern bool InternetGetConnectedState(ref IxteLix.InternetConnectionState_e lpdwFlags, int dwReserved);

        private void tcp_disconnect()
        {
            clientStream.Close();
            client.Close();
            tcpconnected = false;
        }
        private void tcptimer_Tick(Object myObject, EventArgs myEventArgs)
        {
            if (client != null && client.Connected)
            {
                tcp_disconnect();
            }
        }

        private void tcpsendtimer_Tick(Object myObject, EventArgs myEventArgs)
        {
            isConnected = InternetGetConnectedState(ref flags, 0);
            if (isConnected && tcpQ.Count > 0)
            {
                try
                {
                    if (!tcpconnected)
                    {
                        if (client != null)
                            client.Close();
                        client = new TcpClient();

                        serverEndPoint = GetIPEndPointFromHostName(tcp_server, tcp_port, false);
                        client.Connect(serverEndPoint);
                        clientStream = client.GetStream();
                        encoder = new System.Text.ASCIIEncoding();
                        tcpconnected = true;
                    }
                    if (clientStream.CanWrite)
                    {
                        string msgData = tcpQ.Dequeue();
                        byte[] buffer = encoder.GetBytes(msgData);
                        clientStream.Write(buffer, 0, buffer.Length);
                        clientStream.Flush();
                        tcptimer.Stop();
                        tcptimer.Enabled = true;
                    }
                    else
                        tcpconnected = false;

                }
                catch (Exception)
                {
                    while (tcpQ.Count > 250)
                        tcpQ.Dequeue();
                    tcpconnected = false;
                }
            }
        }

        public static IPEndPoint GetIPEndPointFromHostName(string hostName, int port, bool throwIfMoreThanOneIP)
        {
            IPAddress[] addresses = Dns.GetHostAddresses(hostName);
            if (addresses.Length == 0)
                throw new ArgumentException("Unable to retrieve address from specified host name.", "hostName");
            else if (throwIfMoreThanOneIP && addresses.Length > 1)
                throw new ArgumentException("There is more that one IP address to the specified host.", "hostName");

            return new IPEndPoint(addresses[0], port); // Port gets validated here.
        }

        public static void OnConnect(IAsyncResult ar)
        {

        }

        public void SendData(string data)
        {
            if (isConnected)
                tcpQ.Enqueue(data);
        }

#endif
        public static System.Text.StringBuilder hent_fra_web(string my_url)
        {
            if (InternetGetConnectedState(ref flags, 0))
            {
                return hent_fra_web(Properties.Settings.Default.logserver, my_url);
            }
            else
            {
                return new System.Text.StringBuilder();
            }


        }
        public static System.Text.StringBuilder hent_fra_web(string logserver, string my_url)
        {
            Byte[] buffer = new Byte[8192];
            System.Text.StringBuilder text = new System.Text.StringBuilder();

            System.IO.Stream readStream = WebRequest.Create(System.Uri.EscapeUriString(logserver+my_url)).GetResponse().GetResponseStream();
    
            int count = 0;
            // Closing the stream closes the response and frees its connection.
            using (readStream)
            do
            {
                count = readStream.Read(buffer, 0, buffer.Length);
                if (count != 0)
                {


                    text.Append(System.Text.Encoding.ASCII.GetString(buffer, 0, count));
                }
            }
            while (count > 0);

            return text;
        }
		
		#region Windows Form Designer generated code
		
	
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "IxteLix";
        }

        private System.ComponentModel.IContainer components;
		
		#endregion
		
	}
	}
