/*
 * Builds an SMS-SUBMIT PDU as a hex string from fixed segments held in fields. Each setter
 * rewrites one segment and returns the builder for chaining. ToString then joins all nine segments
 * in protocol order, so the setters can run in any order before it. Phone numbers become
 * nibble-swapped digit strings through ToBigEndian. Text becomes UTF-16 big-endian bytes written
 * as hex, with a concatenation header in front when the message is one part of several.
 */
using System.Text;
using Drasanex.Gprs.Properties;

namespace Drasanex.Gprs {
    public sealed class PduBuilder {
        /// <summary>
        /// Each segment holds hex text; the initial values form a PDU with no service centre, no
        /// destination and empty user data.
        /// </summary>
        private string segmentSca = "00";
        private string segmentPduType = "11";
        private string segmentMr = "00";
        private string segmentDa = "00";
        private string segmentPid = "00";
        private string segmentDcs = "08";
        private string segmentVp = "C4";
        private string segmentUdl = "00";
        private string segmentUd = "";


        /// <summary>
        /// Writes a length octet, the 91 type octet and the swapped digits; null or empty gives 00.
        /// Example: "13800" becomes "8613800", swaps to "683108F0", becomes "91683108F0" (10 hex
        /// chars, 5 octets) and ends as "0591683108F0".
        /// </summary>
        public PduBuilder SetSca(string value) {
            if (string.IsNullOrEmpty(value)) {
                this.segmentSca = "00";
                return this;
            }

            if (value[0] == '+') {
                value = value.TrimStart('+');
            }
            // Values of two characters or fewer get no 86 prefix.
            if (value.Length > 2 && value.Substring(0, 2) != "86") {
                value = "86" + value;
            }
            value = "91" + ToBigEndian(value);

            // The prefix counts octets of the type byte plus digits, which is half the hex length.
            this.segmentSca = (value.Length/2).ToString("X2") + value;
            return this;
        }

        /// <summary>
        /// Unlike SetSca, the prefix here is the digit count, and a leading 86 is removed rather
        /// than added. Example: "+8612345" becomes "12345", giving "05A12143F5".
        /// </summary>
        public PduBuilder SetDa(string value) {
            if (string.IsNullOrEmpty(value)) {
                this.segmentDa = "00";
                return this;
            }

            if (value[0] == '+') {
                value = value.Substring(1);
            }
            if (value.StartsWith("86")) {
                value = value.Substring(2);
            }
            this.segmentDa = value.Length.ToString("X2") + "A1" + ToBigEndian(value);
            return this;
        }

        public PduBuilder SetUd(string value) {
            return SetUd(value, 0, 1);
        }

        /// <summary>
        /// Sets user data for part index (zero-based) of totalCount parts, and sets the PDU type
        /// and UDL to match.
        /// </summary>
        public PduBuilder SetUd(string value, int index, int totalCount) {
            // CheckRange gets bounds 1 and 5 for totalCount, and 0 and totalCount-1 for index.
            ArgumentValidation.CheckRange("totalCount", totalCount, 1, 5);
            ArgumentValidation.CheckRange("index", index, 0, totalCount - 1);

            if (string.IsNullOrEmpty(value)) {
                this.SetUdl(0);
                return this;
            }
            // Both limits cap user data at 140 octets: 70 characters take 140 UTF-16 bytes, and 67
            // take 134 bytes plus the 6-octet header.
            if (value.Length > 70) {
                throw new System.ArgumentException(string.Format(Resources.Ex_Ea_Gprs_PduBuilder_SetUd_ValueLength, 70));
            }
            if (totalCount > 1 && value.Length > 67) {
                throw new System.ArgumentException(string.Format(Resources.Ex_Ea_Gprs_PduBuilder_SetUd_ValueLength, 67));
            }

            // Each UTF-16 code unit becomes two bytes, high byte first; "Hi" gives 00 48 00 69.
            var unicodes = Encoding.BigEndianUnicode.GetBytes(value);
            var builder = new StringBuilder(unicodes.Length * 2);
            if (totalCount > 1) {
                builder = new StringBuilder(unicodes.Length * 2 + 6);
                // For part 1 of 2 the header reads "050003770201", twelve hex chars ahead of the
                // text.
                builder.Append("050003") // concatenated SMS identifier
                       .Append("77") // message reference number(77 = 119)
                       .Append(totalCount.ToString("X2")) // total number of SMS messages
                       .Append((index + 1).ToString("X2")); // sequence number of the message within the SMS
                this.segmentPduType = "51"; // message type : SMS-SUBMIT; User Data Header(UDH) Indicator is set
            }
            else {
                builder = new StringBuilder(unicodes.Length * 2);
                this.segmentPduType = "11"; // message type : SMS-SUBMIT.
            }
            // BitConverter.ToString on a single byte yields two hex digits with no separator, so
            // "Hi" appends "00480069".
            for (var i = 0; i < unicodes.Length; i++) {
                builder.Append(System.BitConverter.ToString(unicodes, i, 1));
            }

            this.segmentUd = builder.ToString();
            // UDL is half the hex length, so it counts header octets too: "Hi" alone gives 04, and
            // as part 1 of 2 gives 0A.
            SetUdl(this.segmentUd.Length);
            return this;
        }

        private void SetUdl(int value) {
            this.segmentUdl = (value/2).ToString("X2");
        }

        /// <summary>
        /// SendMessage relies on the SCA coming first when it measures the PDU length.
        /// </summary>
        public override string ToString() {
            return new StringBuilder().Append(this.segmentSca)
                .Append(this.segmentPduType)
                .Append(this.segmentMr)
                .Append(this.segmentDa)
                .Append(this.segmentPid)
                .Append(this.segmentDcs)
                .Append(this.segmentVp)
                .Append(this.segmentUdl)
                .Append(this.segmentUd)
                .ToString();
        }

        /// <summary>
        /// Pads an odd-length string with F and then swaps each character pair: "12345" becomes
        /// "12345F" and then "2143F5". Null or empty input is returned as is.
        /// </summary>
        private static string ToBigEndian(string text) {
            if (string.IsNullOrEmpty(text)) {
                return text;
            }
            if (text.Length%2 != 0) {
                text += "F";
            }
            var length = text.Length;
            var chars = new char[length];
            for (var i = 0; i < length; i += 2) {
                chars[i] = text[i + 1];
                chars[i + 1] = text[i];
            }

            return new string(chars);
        }
    }
}
