/*
 * View model for the panel comparison window: it holds the comparison rows and keeps a "Quantidade
 * = n" count text in step with them by listening to the collection's change events. The
 * missing-item text is stored with its label already prefixed.
 */
using PELRIMEX.Common.Interface.Models;
using ZenleRix.PanelsTests.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace ZenleRix.PanelsTests.View
{
   public class OFCVMPanelValidate : NotifyPropertyChangedBase
    {
       private ObservableCollection<OFCObjectCompare> _lstObjectCompare;       
       private string _sQuantidade;
       private List<string> _lstPartNumbersXML;
       private string _sItensFaltandoXML;

       public OFCVMPanelValidate()
       {
           _lstObjectCompare = new ObservableCollection<OFCObjectCompare>();
           // Each add or remove on the rows rebuilds SQuantidade and raises its change notice, so
           // loading rows one by one keeps the count current.
           _lstObjectCompare.CollectionChanged += OnLstObjectCompareChanged;
           _lstPartNumbersXML = new List<string>();
       }

       private void OnLstObjectCompareChanged(object sender, NotifyCollectionChangedEventArgs e)
       {
           _sQuantidade = "Quantidade = " + _lstObjectCompare.Count.ToString();
           this.FirePropertyChanged("SQuantidade");
       }
       
       public ObservableCollection<OFCObjectCompare> LstObjectCompare
       {
           get 
           {
               // SQuantidade is recomputed when this getter or the setter runs, and when the
               // collection changes.
               _sQuantidade = "Quantidade = " + _lstObjectCompare.Count.ToString();
               return _lstObjectCompare; 
           }
           set 
           { 
               // Unhooks the old collection before hooking the new one, so only the current
               // collection drives the count.
               if (_lstObjectCompare != null) _lstObjectCompare.CollectionChanged -= OnLstObjectCompareChanged;
               _lstObjectCompare = value;
                this.FirePropertyChanged("LstObjectCompare");
                _sQuantidade = "Quantidade = " + _lstObjectCompare.Count.ToString();
                _lstObjectCompare.CollectionChanged += OnLstObjectCompareChanged;
                this.FirePropertyChanged("SQuantidade");
           }
       }

       public string SQuantidade
       {
           get { return _sQuantidade; }
       }

       public List<string> LstPartNumbersXML
       {
           get { return _lstPartNumbersXML; }
           set { _lstPartNumbersXML = value; }
       }

       public string SItensFaltandoXML 
       {
           get { return _sItensFaltandoXML; }
           set 
           { 
               // The label is stored together with the value; for example, setting "1" reads back
               // as "Faltando no XML = 1".
               _sItensFaltandoXML = "Faltando no XML = " + value;
           }
       }
    }
}
