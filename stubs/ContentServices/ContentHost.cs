// Replacement for the content library's online servers: starts the services at one address (the
// add-in's content, render, web-services and sign-in addresses all point there) and the HTTP file
// server at another (Mono's WCF keeps its port to itself), over one store folder.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace ContentServices
{
    public class ContentHost
    {
        private readonly ContentStore _objStore;
        private readonly ContentService _objService;
        private readonly ServiceHost _objHost;
        private readonly ServiceHost _objHandlersHost;
        private readonly FileServer _objFiles;

        public ContentHost(string sPrefix, string sFilesPrefix, string sFolder)
        {
            _objStore = new ContentStore(sFolder);
            _objService = new ContentService(_objStore);
            _objHost = new ServiceHost(_objService, new Uri(sPrefix));
            ServiceDebugBehavior objDebug = _objHost.Description.Behaviors.Find<ServiceDebugBehavior>();
            objDebug.HttpHelpPageEnabled = false;
            objDebug.IncludeExceptionDetailInFaults = true;

            _objHost.AddServiceEndpoint(typeof(ISignIn), Binding(), "MelnoNia/NETLoginService.svc");
            _objHost.AddServiceEndpoint(typeof(ILibraries), Binding(), "ContentCommunity.WCF/LibraryService.svc");
            _objHost.AddServiceEndpoint(typeof(IAuthors), Binding(), "ContentCommunity.WCF/AuthorService.svc");
            _objHost.AddServiceEndpoint(typeof(ISearchLibraries), Binding(), "ContentCommunity.WCF/SearchLibraryService.svc");
            _objHost.AddServiceEndpoint(typeof(IDownloads), Binding(), "ContentCommunity.WCF/DownloadLibraryService.svc");
            _objHost.AddServiceEndpoint(typeof(ILanguages), Binding(), "ContentCommunity.WCF/LanguageService.svc");
            _objHost.AddServiceEndpoint(typeof(IMetroContent), Binding(), "ContentCommunity.WCF/Metro/ContentService.svc/soap");
            _objHost.AddServiceEndpoint(typeof(IRenders), Binding(), "CloudRenderServices.svc");
            _objHost.AddServiceEndpoint(typeof(ITypicalRenders), Binding(), "TypicalCloudRenderServices.svc");
            _objHost.AddServiceEndpoint(typeof(IMail), Binding(), "SelleVaning.asmx");
            _objHost.AddServiceEndpoint(typeof(IProducts), Binding(), "PelreNorProducts.asmx");
            // The handlers answer every other path, from a host of their own.
            _objHandlersHost = new ServiceHost(_objService, new Uri(sPrefix));
            _objHandlersHost.Description.Behaviors.Find<ServiceDebugBehavior>().HttpHelpPageEnabled = false;
            _objHandlersHost.AddServiceEndpoint(typeof(IHandlers), new WebHttpBinding(), "").Behaviors.Add(new WebHttpBehavior());
            _objFiles = new FileServer(sFilesPrefix, _objStore.FilesFolder);
        }

        /// <summary>
        /// A binding for each endpoint: Mono's WCF listens on one address per binding.
        /// </summary>
        private static BasicHttpBinding Binding()
        {
            return new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
        }

        public ContentStore Store
        {
            get { return _objStore; }
        }

        public ContentService Service
        {
            get { return _objService; }
        }

        public void Start()
        {
            _objHost.Open();
            _objHandlersHost.Open();
            _objFiles.Start();
        }

        public void Stop()
        {
            _objFiles.Stop();
            _objHandlersHost.Close();
            _objHost.Close();
        }
    }
}
