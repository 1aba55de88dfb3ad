/*
 * Wraps a serial port to drive a modem with AT commands and to send one SMS part in PDU mode.
 * SendCmd writes a command and polls until the reply holds OK, a > prompt or ERROR, or the port
 * stays silent too long. SendMessage chains four such commands and then sends a PDU built by
 * PduBuilder. Open must come before any command, and Close or the explicit Dispose shuts the port.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Drasanex.Gprs.Properties;

namespace Drasanex.Gprs {
    public sealed class SerialPortAccessObject : IDisposable {
        private readonly SerialPort serialPort;
        /// <summary>
        /// Appended by hand to each AT command, because Write adds no terminator.
        /// </summary>
        private readonly string newLine;
        private bool isDisposed;
        /// <summary>
        /// Number of consecutive empty 200 ms polls allowed, about 12 seconds of silence.
        /// </summary>
        private readonly int emptyCycleMaxCount = 60;

        public SerialPortAccessObject(string portName, int baudRate, string newLine) {
            this.newLine = newLine;
            this.serialPort = new SerialPort();
            this.serialPort.Encoding = Encoding.GetEncoding(936);
            this.serialPort.Handshake = Handshake.None;
            this.serialPort.NewLine = newLine;
            this.serialPort.ReadTimeout = 4000;
            this.serialPort.WriteTimeout = 500;
            this.serialPort.BaudRate = baudRate;
            this.serialPort.Parity = Parity.None;
            this.serialPort.DataBits = 8;
            this.serialPort.StopBits = StopBits.One;
            this.serialPort.PortName = portName;
        }

        /// <summary>
        /// Passes false, so the finalizer never closes the port itself; it swallows any
        /// InvalidOperationException.
        /// </summary>
        ~SerialPortAccessObject() {
            try {
                this.Dispose(false);
            }
            catch (InvalidOperationException) {
                // ignore SafeHandle terminate
            }
        }

        public SerialPort SerialPort {
            get { return this.serialPort; }
        }

        /// <summary>
        /// Index and totalCount go to PduBuilder.SetUd, which adds the concatenation header when
        /// totalCount exceeds 1; the logger receives each modem reply.
        /// </summary>
        public void SendMessage(string receiver, string message, int index, int totalCount, TextWriter logger) {
            ArgumentValidation.CheckEmpty("receiver", receiver);
            ArgumentValidation.CheckEmpty("message", message);

            logger.WriteLine(SendCmd("AT+CMGF=0" + this.newLine, logger));// set the message format to PDU mode
            logger.WriteLine(SendCmd("AT+CSMP=17,167,0,8" + this.newLine));// set SMS parameters : status report is enabled,unitcode is used
            logger.WriteLine(SendCmd("AT+CSCS=GSM" + this.newLine));// set TE character set
            var sms = new PduBuilder();
            sms.SetDa(receiver);
            sms.SetUd(message, index, totalCount);
            var pdu = sms.ToString();
            // AT+CMGS = Length
            var length = ((pdu.Length - (Convert.ToInt32(pdu.Substring(0, 2), 16)*2) - 2)/2);
            // SendCmd returns on the > prompt here, which lets the PDU follow.
            logger.WriteLine(SendCmd("AT+CMGS=" + length + this.newLine));
            // Character 26 (Ctrl-Z) ends the PDU input so the modem sends it.
            logger.WriteLine(SendCmd(pdu + (char) 26));
        }

        public void Open() {
            if (!this.serialPort.IsOpen) {
                this.serialPort.Open();
            }
        }

        public void Close() {
            if (this.serialPort.IsOpen) {
                this.serialPort.Close();
            }
        }

        public string SendCmd(string cmd) {
            return this.SendCmd(cmd, TextWriter.Null);
        }

        public string SendCmd(string cmd, TextWriter logger) {
            // Clearing the buffers keeps leftovers from an earlier command out of this reply.
            this.serialPort.DiscardInBuffer();
            this.serialPort.DiscardOutBuffer();
            this.serialPort.Write(cmd);
            var response = string.Empty;
            var emptyCycleCount = 0;
            do {
                Thread.Sleep(200);
                var tmp = this.serialPort.ReadExisting();
                if (string.IsNullOrEmpty(tmp)) {
                    emptyCycleCount++;
                }
                else {
                    // Any data resets the silence counter, so a steady trickle never times out.
                    emptyCycleCount = 0;
                    response += tmp;
                    // OK is tested before ERROR, so a reply that holds both returns normally.
                    if (response.Contains("OK") || response.Contains(">")) {
                        return response;
                    }
                    if (response.Contains("ERROR")) {
                        throw new AtCmdException(string.Format(Resources.Ex_Ea_Gprs_SerialPortAccessObject_SendCmd_Error, response));
                    }
                }
            } while (emptyCycleCount < this.emptyCycleMaxCount);
            // Reached after 60 empty polls in a row, with the text gathered so far put into the
            // message.
            throw new AtCmdException(string.Format(Resources.Ex_Ea_Gprs_SerialPortAccessObject_SendCmd_UnexpectedResponse, response));
        }

        void IDisposable.Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The isDisposed flag makes repeated calls no-ops.
        /// </summary>
        private void Dispose(bool disposing) {
            if (this.isDisposed) {
                return;
            }

            if (disposing && this.serialPort.IsOpen) {
                this.serialPort.Close();
            }
            this.isDisposed = true;
        }
    }
}
