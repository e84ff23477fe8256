namespace PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ContentCommunityResult", Namespace="http://schemas.datacontract.org/2004/07/ContentCommunity.WCFServices.Entities")]
    [System.SerializableAttribute()]
    public class ContentCommunityResult : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ContentCommunityGraphic DWG2DGraphicField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ContentCommunityGraphic DWG3DGraphicField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PartNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ContentCommunityGraphic RFAGraphicField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ContentCommunityGraphic RVTGraphicField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RelevancyField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ContentCommunityGraphic DWG2DGraphic {
            get {
                return this.DWG2DGraphicField;
            }
            set {
                if ((object.ReferenceEquals(this.DWG2DGraphicField, value) != true)) {
                    this.DWG2DGraphicField = value;
                    this.RaisePropertyChanged("DWG2DGraphic");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ContentCommunityGraphic DWG3DGraphic {
            get {
                return this.DWG3DGraphicField;
            }
            set {
                if ((object.ReferenceEquals(this.DWG3DGraphicField, value) != true)) {
                    this.DWG3DGraphicField = value;
                    this.RaisePropertyChanged("DWG3DGraphic");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PartNumber {
            get {
                return this.PartNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.PartNumberField, value) != true)) {
                    this.PartNumberField = value;
                    this.RaisePropertyChanged("PartNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ContentCommunityGraphic RFAGraphic {
            get {
                return this.RFAGraphicField;
            }
            set {
                if ((object.ReferenceEquals(this.RFAGraphicField, value) != true)) {
                    this.RFAGraphicField = value;
                    this.RaisePropertyChanged("RFAGraphic");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ContentCommunityGraphic RVTGraphic {
            get {
                return this.RVTGraphicField;
            }
            set {
                if ((object.ReferenceEquals(this.RVTGraphicField, value) != true)) {
                    this.RVTGraphicField = value;
                    this.RaisePropertyChanged("RVTGraphic");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Relevancy {
            get {
                return this.RelevancyField;
            }
            set {
                if ((this.RelevancyField.Equals(value) != true)) {
                    this.RelevancyField = value;
                    this.RaisePropertyChanged("Relevancy");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
