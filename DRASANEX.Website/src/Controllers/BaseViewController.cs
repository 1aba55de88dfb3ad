using System.Web.Mvc;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain;
using DRASANEX.Domain.Message;
using DRASANEX.Message;

namespace DRASANEX.Website.Controllers
{
    /// <summary>
    /// Base of the site's controllers: the log, and the connection to the service that a request
    /// opens on first use of WebAppService and closes when the controller is disposed.
    /// </summary>
    public abstract class BaseViewController : Controller
    {
        protected readonly LogService _log;
        private MessageClientService _webAppService;

        /// <summary>
        /// Where the service listens: the appSettings ServiceAddress and ServicePort of Web.config.
        /// </summary>
        public static MessageClientRequest ServiceEndPoint { get; set; } = new MessageClientRequest();

        protected BaseViewController()
        {
            _log = new LogService(GetType());
        }

        /// <summary>
        /// The service, reached through a message client connected to ServiceEndPoint.
        /// </summary>
        protected IMessageClient WebAppService
        {
            get
            {
                if (_webAppService == null)
                {
                    connectWebAppService();
                }

                return _webAppService;
            }
        }

        /// <summary>
        /// Closes the connection to the service and opens a new one.
        /// </summary>
        protected void ResetWebAppService()
        {
            closeWebAppService();
            connectWebAppService();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                closeWebAppService();
            }

            base.Dispose(disposing);
        }

        private void connectWebAppService()
        {
            _webAppService = new MessageClientService(ServiceEndPoint);
            _webAppService.ConnectToServer();
        }

        private void closeWebAppService()
        {
            if (_webAppService != null)
            {
                _webAppService.DisconnectFromServer();
                _webAppService = null;
            }
        }
    }
}
