//STAND-IN FOR THE AS400'S EDI SCREENS, NOT A REBUILD OF THE HOST: IT SIGNS ANY USER ON, KNOWS POS 1 TO THE HIGHEST
//GIVEN, SELECTS A PO WINDOW AND SAYS ON ITS OWN OUTPUT WHICH WINDOW IT EXPORTED. EACH BURST OF KEYS GETS ONE SCREEN.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace AS400Stub
{
    class Program
    {
        static void Main(string[] args)
        {
            //LISTEN ON THIS MACHINE AND SERVE ONE CONNECTION AT A TIME
            int HighestPo = int.Parse(args[1]);
            TcpListener Listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            Listener.Start();

            while (true)
            {
                using (Socket Client = Listener.AcceptSocket())
                {
                    try
                    {
                        Serve(Client, HighestPo);
                    }
                    catch (SocketException)//THE CLIENT DROPPED THE LINE
                    {
                    }
                }
            }
        }

        #region Private Functions

        private static void Serve(Socket Client, int HighestPo)
        {
            string Burst = ReadBurst(Client);
            if (Burst == null)
            {
                return;
            }

            //THE FIRST BURST IS THE SIGN-ON
            Client.Send(Screen("SIGN-ON", "USER " + Burst.Split('\t')[0] + " SIGNED ON"));

            int From = 0, To = 0, SelectedFrom = 0, SelectedTo = 0;
            while ((Burst = ReadBurst(Client)) != null)
            {
                Match Window = Regex.Match(Burst, @"^(\d+)\t(\d+)$");
                string[] Rows;

                if (Window.Success)//SET THE PO WINDOW
                {
                    From = int.Parse(Window.Groups[1].Value);
                    To = int.Parse(Window.Groups[2].Value);
                    Rows = new string[] { "PO WINDOW " + From + "-" + To, "PRESS ENTER TO SELECT" };
                }
                else if (From > 0 && Burst.Contains('\r'))//ENTER ON THE PO WINDOW
                {
                    if (From > HighestPo)
                    {
                        Rows = new string[] { "FROM-NO NOT FOUND" };
                    }
                    else if (To > HighestPo)
                    {
                        Rows = new string[] { "TO-NO NOT FOUND" };
                    }
                    else
                    {
                        SelectedFrom = From;
                        SelectedTo = To;
                        Rows = new string[] { "PO WINDOW " + From + "-" + To + " SELECTED" };
                    }

                    From = 0;
                }
                else if (Burst == "\u001B[21~")//F8 RUNS THE EXPORT
                {
                    Console.WriteLine("EXPORTED {0}-{1}", SelectedFrom, SelectedTo);
                    Rows = new string[] { "EXPORT OF PO " + SelectedFrom + "-" + SelectedTo + " SUBMITTED" };
                }
                else
                {
                    Rows = new string[] { "KEYS " + string.Concat(Burst.Select(Key => Key < ' ' ? "<" + (int)Key + ">" : Key.ToString())) };
                }

                Client.Send(Screen(Rows));
            }
        }

        private static string ReadBurst(Socket Client)
        {
            //GATHER THE KEYS UNTIL THE LINE IS QUIET FOR 200 MS, NULL WHEN THE CLIENT CLOSES
            byte[] Buffer = new byte[4096];
            StringBuilder Burst = new StringBuilder();
            do
            {
                int Read = Client.Receive(Buffer);
                if (Read == 0)
                {
                    return null;
                }

                Burst.Append(Encoding.ASCII.GetString(Buffer, 0, Read));
            }
            while (Client.Poll(200000, SelectMode.SelectRead));

            return Burst.ToString();
        }

        private static byte[] Screen(params string[] Rows)
        {
            //CLEAR THE SCREEN AND MOVE THE CURSOR TO THE START OF EACH ROW
            StringBuilder Frame = new StringBuilder("\u001B[2J");
            for (int Index = 0; Index < Rows.Length; Index++)
            {
                Frame.Append("\u001B[" + (Index + 1) + ";1H" + Rows[Index]);
            }

            return Encoding.ASCII.GetBytes(Frame.ToString());
        }

        #endregion
    }
}
