/*
 * Checks that MessageRequest and MessageResponse, the envelopes sent over the socket, survive
 * Serialize and Deserialize with their typed payloads. It also scans BaseResponse's assembly for
 * concrete responses that cannot be serialized.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using Xunit;

namespace DRASANEX.Domain.Tests
{
    public class MessageTests
    {
        [Fact]
        public void GetAllEasySwitchesRequestAndResponseSurviveTheSocketBytes()
        {
            // The request names the calling application and the method to call. Both the method
            // and the payload type must survive the round trip.
            var request = new MessageRequest(EAAppType.EAWebsiteApplication, EAAppMethodType.GetAllEasySwitches) { Request = new SwitchDataGetRequest() };
            var requestCopy = request.Serialize().Deserialize<MessageRequest>();
            Assert.Equal(EAAppMethodType.GetAllEasySwitches, requestCopy.MethodToCall);
            Assert.IsType<SwitchDataGetRequest>(requestCopy.Request);

            var factory = new DBTableEasySwitchFactory();
            var easySwitch = new DBTableEasySwitch { NeuronID = "05-00-A1-B2-C3-D4" };
            factory.FactoryDefault(easySwitch);
            // Mapping gives one row per port, so one switch yields two rows, with PortId 0 and 1.
            var response = new MessageResponse { Response = new SwitchDataGetResponse { SwitchList = factory.Map_To_DTODataTableRow_EasySwitch(easySwitch) } };

            var copy = (SwitchDataGetResponse)response.Serialize().Deserialize<MessageResponse>().Response;
            Assert.Equal(new[] { "05-00-A1-B2-C3-D4", "05-00-A1-B2-C3-D4" }, copy.SwitchList.Select(r => r.NeuronID));
            Assert.Equal(new[] { 0, 1 }, copy.SwitchList.Select(r => r.PortId));
        }

        [Fact]
        public void EveryResponseTheServiceCanReplyWithIsSerializable()
        {
            // Only concrete BaseResponse types with a parameterless constructor are checked,
            // because Activator.CreateInstance needs that constructor.
            var notSerializable = typeof(BaseResponse).Assembly.GetTypes()
                .Where(t => typeof(BaseResponse).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Where(t =>
                {
                    // Only SerializationException marks a type as not serializable. Any other
                    // exception escapes and fails the test.
                    try
                    {
                        new MessageResponse { Response = (BaseResponse)Activator.CreateInstance(t) }.Serialize();
                        return false;
                    }
                    catch (SerializationException)
                    {
                        return true;
                    }
                })
                .Select(t => t.Name);

            // The failing type names are listed in the assertion message.
            Assert.Empty(notSerializable);
        }
    }
}
