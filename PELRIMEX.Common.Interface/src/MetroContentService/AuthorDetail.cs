namespace PELRIMEX.Common.Interface.MetroContentService
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthorDetail", Namespace="http://schemas.datacontract.org/2004/07/ContentCommunity.WCFServices.Metr" +
        "o")]
    [System.SerializableAttribute()]
    public class AuthorDetail : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DisLikeCountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LikeCountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] LikersField;
        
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
        public int DisLikeCount {
            get {
                return this.DisLikeCountField;
            }
            set {
                if ((this.DisLikeCountField.Equals(value) != true)) {
                    this.DisLikeCountField = value;
                    this.RaisePropertyChanged("DisLikeCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LikeCount {
            get {
                return this.LikeCountField;
            }
            set {
                if ((this.LikeCountField.Equals(value) != true)) {
                    this.LikeCountField = value;
                    this.RaisePropertyChanged("LikeCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Likers {
            get {
                return this.LikersField;
            }
            set {
                if ((object.ReferenceEquals(this.LikersField, value) != true)) {
                    this.LikersField = value;
                    this.RaisePropertyChanged("Likers");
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
