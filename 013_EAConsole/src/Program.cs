using System;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Message;

namespace EAConsole
{
    /// <summary>
    /// Sends its command-line arguments to the service as a CommandLineArgRequest and prints the answer.
    /// Exits with 1 when the answer has errors or the service cannot be reached.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            BaseResponse response;
            try
            {
                var service = new MessageClientService();
                service.ConnectToServer();
                response = service.CommandLine(new CommandLineArgRequest { ArgumentsPassed = args });
                service.DisconnectFromServer();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("The service cannot be reached: {0}", ex.Message);
                return 1;
            }

            response.ProcessSteps.ForEach(Console.WriteLine);
            response.Warnings.ForEach(w => Console.WriteLine("Warning: {0}", w));
            response.Errors.ForEach(e => Console.Error.WriteLine("Error: {0}", e));
            return response.HasErrors ? 1 : 0;
        }
    }
}
