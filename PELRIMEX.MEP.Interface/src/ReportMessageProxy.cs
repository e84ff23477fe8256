using System;
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface
{
    /// <summary>
    /// Proxy que representa a classe de mensagem de erro de relatório.
    /// </summary>
    public class ReportMessageProxy : INotifyPropertyChanged
    {
        /// <summary>
        /// Only Description, Image, Code and Type are exposed, and no setter raises this event, so
        /// bound views see values only as they were when first read.
        /// </summary>
        protected virtual void FirePropertyChanged(String propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

		string _sDescription;

        /// <summary>
        /// Descrição da mensagem do relatório.
        /// </summary>
        public string Description 
        {
            get
            {
                return _sDescription;
            }

            set
            {
                _sDescription = value;
            }
        }

		string _sImage;

        /// <summary>
        /// Imagem da mensagem do relatório.
        /// </summary>
        public string Image
		{
            get
            {
                return _sImage;
            }

            set
            {
                _sImage = value;
            }
		}

		string _sCode;

        /// <summary>
        /// string com o código da mensagem do relatorio
        /// </summary>
        public string Code
        {
            get
            {
                return _sCode;
            }

            set
            {
                _sCode = value;
            }
        }

		int _iType;

        /// <summary>
        /// Tipo de mensagem de erro.
        /// </summary>
		public int Type 
		{
			get
			{
				return _iType;
			}
			set
			{
				_iType = value;
				// Type 1, 2 and 3 pick the accept, error and warning icons; any other value leaves
				// Image as it was, which after construction is the empty string.
				switch(_iType)
				{
					case 1: 
                        Image = "pack://application:,,,/PELRIMEX.MEP.Interface;component/Images/accept.png";
						break;

					case 2: 
                        Image = "pack://application:,,,/PELRIMEX.MEP.Interface;component/Images/error.png";
						break;

					case 3: 
                        Image = "pack://application:,,,/PELRIMEX.MEP.Interface;component/Images/warning.png";
						break;
				}
			}
		}

        public ReportMessageProxy()
        {
            InitializeValues();
        }

        private void InitializeValues()
        {
            _sDescription = string.Empty;
            _sImage = string.Empty;
            _sCode = string.Empty;
            _iType = 0;
        }

	} // end of ReportMessageProxy class

} // end of namespace
