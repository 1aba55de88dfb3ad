/*
 * Checks the hex strings PduBuilder yields for an SMS-SUBMIT with and without a service centre and
 * a concatenation header, and the limits SetUd puts on text length and part numbers.
 */
using System;
using Xunit;

namespace Drasanex.Gprs.Tests {
    public class PduBuilderTests {
        [Fact]
        public void BuildsTheSubmitPduOfANumberAndAText() {
            var pdu = new PduBuilder().SetDa("13800138000").SetUd("Hi").ToString();

            Assert.Equal("0011000BA13108108300F00008C40400480069", pdu);
        }

        [Fact]
        public void TakesTheSmscAndTheNumberInInternationalForm() {
            var pdu = new PduBuilder().SetSca("+8613800138000").SetDa("+8613800138000").SetUd("Hi").ToString();

            Assert.Equal("0891683108108300F0" + "11000BA13108108300F00008C40400480069", pdu);
        }

        [Fact]
        public void BuildsAPartOfAConcatenatedMessageWithItsHeader() {
            // Part index 1 of 2 shows up as 02 in the header, so indices are zero-based; the
            // user-data length grows from 04 to 0A, the four text octets plus the six header
            // octets.
            var pdu = new PduBuilder().SetDa("13800138000").SetUd("Hi", 1, 2).ToString();

            Assert.Equal("0051000BA13108108300F00008C40A" + "050003770202" + "00480069", pdu);
        }

        [Fact]
        public void RejectsTooLongTextsAndPartsOutOfRange() {
            var single = Assert.Throws<ArgumentException>(() => new PduBuilder().SetUd(new string('x', 71)));
            var part = Assert.Throws<ArgumentException>(() => new PduBuilder().SetUd(new string('x', 68), 0, 2));
            Assert.Contains("70", single.Message);
            Assert.Contains("67", part.Message);
            new PduBuilder().SetUd(new string('x', 70)).SetUd(new string('x', 67), 4, 5);

            // A count of 6 and an index equal to the count are both out of range, while index 4 of
            // 5 passes above.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PduBuilder().SetUd("x", 0, 6));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PduBuilder().SetUd("x", 2, 2));
        }
    }
}
