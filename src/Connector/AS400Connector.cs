using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Common.Configurations;
using Common.Helpers;
using Common.Resources;
using System.Threading;

namespace AS400Exporter.Connector
{
    /// <summary>
    /// DRIVES A TEXT SCREEN SESSION OVER A RAW TCP SOCKET. EACH KEYSTROKE IS NORMALLY FOLLOWED BY
    /// RECEIVEMESSAGE, SO THE SCREEN OUTPUT IS DRAINED BEFORE THE NEXT KEY IS SENT.
    /// </summary>
    public class AS400Connector : TcpClient
    {
        #region Properties

        /// <summary>
        /// EVERY ACCESS CALLS GETAS400EXPORTERSETTINGS AGAIN.
        /// </summary>
        private static AS400ExporterSettings AS400Config { get { return ConfigurationManager.GetAS400ExporterSettings(); } }
        /// <summary>
        /// GETSTREAM THROWS IF THE SOCKET IS NOT CONNECTED, SO ONLY USE THIS AFTER CONNECT
        /// SUCCEEDS.
        /// </summary>
        private NetworkStream Stream { get { return GetStream(); } }

        #endregion

        #region Public Functions

        public AS400Connector() : base()
        {

        }

        public bool Connect()
        {
            // TCPCLIENT.CONNECT THROWS A SOCKETEXCEPTION WHEN THE HOST CANNOT BE REACHED, RATHER
            // THAN RETURNING.
            this.Connect(AS400Config.AS400IpAddress, AS400Config.AS400Port);

            if (Connected)
            {
                Login();
                LoggingHelper.LogMessage(LogResource.AS400LoginSuccess, AS400Config.AS400IpAddress, AS400Config.AS400Port);
                return true;
            }
            else
            {
                LoggingHelper.LogError(LogResource.AS400LoginFailed, AS400Config.AS400IpAddress, AS400Config.AS400Port);
                return false;
            }
        }

        public void Disconnect()
        {
            Close();
            LoggingHelper.LogMessage(LogResource.AS400Disconnect, AS400Config.AS400IpAddress, AS400Config.AS400Port);
        }

        public void ExportEdis()
        {
            //DECLARE VARIABLE TO HOUSE RESPONSE
            string Response = string.Empty;

            //PRESS ENTER TO REMOVE TAG AT BOTTOM OF LOGIN SCREEN
            SendCarriageReturn();

            //GO TO EDT
            SendMessage("13", true);
            // THESE READS ONLY DRAIN THE SOCKET. NOTHING CHECKS THE TEXT, SO THE KEYSTROKE ORDER
            // MUST MATCH THE MENUS EXACTLY.
            Response = ReceiveMessage();

            //GO TO EIS
            SendMessage("st10", true);
            Response = ReceiveMessage();

            //PRESS ENTER TO TALK TO EDT
            SendMessage("38", false);
            Response = ReceiveMessage();

            //GO TO EDIW TRANSACTION
            SendMessage("W", false);
            Response = ReceiveMessage();
            // ESC AND "+" ARE SENT BACK TO BACK WITH NO READ BETWEEN THEM, SO THEY ARRIVE AS ONE
            // TWO-KEY SEQUENCE.
            SendMessage(((char)27).ToString(), false);
            SendMessage("+", false);
            Response = ReceiveMessage();

            //DECLARE EXPORT VARIABLE TO STORE TOTAL EXPORTED EDIS
            int TotalExported = 0;

            //DECLARE THE STARTING PO AND THE PO RANGE
            int Export = AS400Config.AS400ExportStart;
            int Range = AS400Config.AS400ExportRange;

            //DECLARE THE EXPORT STATE FLAGS
            bool Exported = false;
            bool FirstPass = true;

            while (!Exported && Export > 0)
            {
                //SET FROM PO
                SendMessage("\b", false);
                Response = ReceiveMessage();
                SendMessage("7", false);
                Response = ReceiveMessage();
                // FROM AND TO FIELDS ARE SEPARATED BY A TAB. E.G. EXPORT 100 AND RANGE 50 SEND
                // "100", TAB, "150".
                SendMessage(Export.ToString() + "\t" + (Export + Range).ToString(), false);
                Response = ReceiveMessage();

                // ONLY AN EXPORT OF EXACTLY 100 TABS NINE FIELDS FORWARD AND FILLS IN THE EMAIL
                // ADDRESS. ANY OTHER VALUE JUST PRESSES ENTER.
                if (Export == 100)
                {
                    //TAB FORWARD AND SEND THE EMAIL ADDRESS
                    SendMessage("\t\t\t\t\t\t\t\t\t", false);
                    Response = ReceiveMessage();
                    SendMessage(AS400Config.EdiEmailAddress, true);
                    Response = ReceiveMessage();
                }
                else
                {
                    //SET TO PO START
                    SendCarriageReturn();
                    Response = ReceiveMessage();
                }

                //SEE IF PO NUMBER EXISTS
                if (Response.ToUpper().Contains("TO-NO NOT FOUND"))
                {
                    // EXPORT CANNOT GO BELOW 1, SO THE WINDOW SHRINKS INSTEAD. E.G. EXPORT 1 WITH
                    // RANGE 5 NEXT SENDS 1 TO 5.
                    if (Export == 1)
                    {
                        Range--;
                    }
                    else
                    {
                        Export--;
                    }

                    //F3 AND 15 TO RESET
                    SendMessage("\u001B[15~", false);
                    Response = ReceiveMessage();
                }
                else if (Response.ToUpper().Contains("FROM-NO NOT FOUND"))//BAD PO
                {
                    Export--;

                    //F3 AND 15 TO RESET
                    SendMessage("\u001B[15~", false);
                    Response = ReceiveMessage();
                }
                else//PO SELECTED
                {
                    // CONTINUE SKIPS THE FIRSTPASS RESET AT THE END OF THE LOOP. THE SESSION IS
                    // MOVED BACK INTO THE EDIW TRANSACTION BEFORE THE NEXT WINDOW IS TRIED.
                    if (FirstPass)
                    {
                        //MOVE THE PO WINDOW FORWARD
                        Export += 10;
                        FirstPass = true;

                        //F3 AND 15 TO GO BACK TO THE START OF PO SELECTION
                        SendMessage("\u001B[15~", false);
                        Response = ReceiveMessage();

                        //GO TO EDIW TRANSACTION
                        SendMessage("38", false);
                        Response = ReceiveMessage();
                        SendMessage("W", false);
                        Response = ReceiveMessage();
                        SendMessage(((char)27).ToString(), false);
                        SendMessage("+", false);
                        Response = ReceiveMessage();
                        continue;
                    }

                    //F8 AND 1 TO RUN THE EXPORT
                    SendMessage("\u001B[21~", false);
                    Response = ReceiveMessage();

                    //STORE EDIS PROCESSED
                    TotalExported = Range;
                    Exported = true;

                    break;
                }

                FirstPass = false;
            }

            //LOG TOTAL EDIS EXPORTED
            LoggingHelper.LogMessage(LogResource.AS400EDIExport, TotalExported);

            // CLOSE DISPOSES THE TCPCLIENT, SO THIS CONNECTOR CANNOT BE REUSED AFTER AN EXPORT.
            Disconnect();
        }

        /// <summary>
        /// ASCII ENCODING TURNS NON-ASCII CHARACTERS INTO "?". THE CR (BYTE 13) IS SENT AS A
        /// SEPARATE SEND.
        /// </summary>
        public void SendMessage(string Message, bool CarriageReturn)
        {
            //INSTANTIATE A BYTE ARRAY TO HOUSE THE MESSAGE
            byte[] MessageBytes = Encoding.ASCII.GetBytes(Message);

            //INSTANTIATE A BYTE ARRAY FOR THE CARRIAGE RETURN
            byte[] CRBytes = new byte[1];

            //SEND THE MESSAGE
            Client.Send(MessageBytes, 0, MessageBytes.Length, SocketFlags.None);

            //APPEND CARRIAGE RETURN
            if (CarriageReturn == true)
            {
                CRBytes[0] = 13;
                Client.Send(CRBytes, 0, CRBytes.Length, SocketFlags.None);
            }
        }

        /// <summary>
        /// USERNAME, TAB, PASSWORD AND CR GO OUT AS ONE UTF-8 BUFFER. A TAB OR CR INSIDE EITHER
        /// VALUE WOULD SHIFT THE FIELDS.
        /// </summary>
        public void Login()
        {
            //INSTANTIATE A BYTE ARRAY TO HOUSE THE USERNAME
            byte[] UserNameBytes = UTF8Encoding.UTF8.GetBytes(AS400Config.AS400UserName);

            //INSTANTIATE A BYTE ARRAY TO HOUSE THE PASSWORD
            byte[] PasswordBytes = UTF8Encoding.UTF8.GetBytes(AS400Config.AS400Password);

            //INSTANTIATE A BYTE ARRAY TO HOUSE THE TAB
            byte[] TabBytes = UTF8Encoding.UTF8.GetBytes("\t");

            //INSTANTIATE A BYTE ARRAY FOR THE CARRIAGE RETURN
            byte[] CRBytes = UTF8Encoding.UTF8.GetBytes("\r");

            //CONBINE THE BYTE ARRAYS
            byte[] LoginBytes = UserNameBytes.Concat(TabBytes).Concat(PasswordBytes).Concat(CRBytes).ToArray();

            //SEND THE LOGIN STRING
            Client.Send(LoginBytes, 0, LoginBytes.Length, SocketFlags.None);

            //RECEIVE THE LOGIN MESSAGES
            ReceiveMessage();
        }

        #endregion

        #region Private Functions

        private void SendCarriageReturn()
        {
            //INSTANTIATE A BYTE ARRAY FOR THE CARRIAGE RETURN
            byte[] CRBytes = UTF8Encoding.UTF8.GetBytes("\r");

            //SEND THE CARRIAGE RETURN
            Client.Send(CRBytes, 0, CRBytes.Length, SocketFlags.None);
        }

        /// <summary>
        /// POLLS DATAAVAILABLE ONCE A SECOND, UP TO 10 TIMES. IT THEN DOES A SINGLE READ OF AT MOST
        /// RECEIVEBUFFERSIZE BYTES, SO A LONGER SCREEN IS LEFT FOR THE NEXT CALL. AFTER 10 SILENT
        /// SECONDS IT RETURNS AN EMPTY STRING.
        /// </summary>
        private string ReceiveMessage()
        {
            //DECLARE STRING TO HOLD RECEIVED MESSAGES
            string ReceivedMessage = string.Empty;

            //STREAM IS NULL
            if (Stream == null)
            {
                //RETURN RECEIVED TEXT
                return ReceivedMessage;
            }

            //DECLARE THREAD SLEEP COUNT
            int ThreadSleepCount = 0;

            //WHILE THE STREAM HAS NO AVAILABLE DATA, FOR UP TO 10 SECONDS
            while (!Stream.DataAvailable && ThreadSleepCount < 10)
            {
                //SLEEP FOR 1 SECOND
                Thread.Sleep(1000);

                //INCREMENT THREAD SLEEP
                ThreadSleepCount++;
            }

            //IF DATA IS AVAILABLE, READ IT
            if (Stream.DataAvailable)
            {
                //CREATE A NEW BUFFER TO HOUSE THE STREAM DATA
                Byte[] bytes = new byte[Client.ReceiveBufferSize];

                //READ THE STREAM
                int Read = Stream.Read(bytes, 0, bytes.Length);

                //POPULATE THE RECEIVED MESSAGE VARIABLE
                ReceivedMessage = Encoding.ASCII.GetString(bytes, 0, Read);
            }

            //STRIP SPECIAL CHARACTERS AND SPLIT INTO LINES
            foreach (string text in AS400RegexHelper.FindLines(ReceivedMessage))
            {
                Console.WriteLine(AS400RegexHelper.RemoveSpecialCharacters(text));
            }

            //RETURN RECEIVED TEXT
            return ReceivedMessage;
        }

        #endregion
    }
}
