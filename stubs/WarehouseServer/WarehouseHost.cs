// Replacement for the document warehouse service: starts the WCF service at <prefix>Warehouse.svc
// (BasicHttp, streamed, like 012's binding), the sign-in stand-in at <prefix>NETLoginService.svc and
// the HTTP file transfer at <files prefix>warehousefiles/ (another port: Mono's WCF keeps its port to
// itself), over one storage folder.
using System;
using System.ServiceModel;

namespace WarehouseServer
{
    public class WarehouseHost
    {
        private readonly WarehouseStore _objStore;
        private readonly ServiceHost _objHost;
        private readonly FileServer _objFiles;

        public WarehouseHost(string sPrefix, string sFilesPrefix, string sFolder, long lMaxStreamUpload)
        {
            _objStore = new WarehouseStore(sFolder);
            BasicHttpBinding objBinding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            objBinding.TransferMode = TransferMode.Streamed;
            objBinding.MaxReceivedMessageSize = int.MaxValue;
            objBinding.MaxBufferSize = int.MaxValue;
            objBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            objBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            _objHost = new ServiceHost(new WarehouseService(_objStore, lMaxStreamUpload), new Uri(sPrefix));
            _objHost.AddServiceEndpoint(typeof(IWarehouse), objBinding, "Warehouse.svc");
            _objHost.AddServiceEndpoint(typeof(INETLoginService), new BasicHttpBinding(), "NETLoginService.svc");
            _objFiles = new FileServer(sFilesPrefix + "warehousefiles/", _objStore.FilesFolder);
        }

        public WarehouseStore Store
        {
            get { return _objStore; }
        }

        public void Start()
        {
            _objHost.Open();
            _objFiles.Start();
        }

        public void Stop()
        {
            _objFiles.Stop();
            _objHost.Close();
        }
    }
}
