/*
 * Base view model for schedule wizard pages: it holds the schedule and the run mode, raises
 * IsCurrentPage changes, and requires each page to supply DisplayName, CheckMessage and Dispose.
 * The keynote page maps its bindings onto keynote settings of the shared schedule. The colour is
 * stored as ACI index text and converted on each read; the text is stored in en-US form and shown
 * in the current culture. Its insert-key command places the selected bracketed field name at the
 * caret of a RichTextBox.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
	public abstract class ScheduleWizardPageViewModelBase : INotifyPropertyChanged, IDisposable 
	{
		#region private properties

		private readonly OFCSchedule _objSchedule;
		/// <summary>
		/// Internal, so classes in this assembly can read the mode; nothing shown here reads it.
		/// </summary>
		internal readonly ScheduleWizardRunMode _eMode;
		private bool _isCurrentPage;

		#endregion

		#region public and internal basic properties

		public abstract string DisplayName { get; }

		#endregion

		#region constructor

		protected ScheduleWizardPageViewModelBase(OFCSchedule objSchedule, ScheduleWizardRunMode eMode)
		{
			_objSchedule = objSchedule;
			_eMode = eMode;
		}

		#endregion

		#region public and internal methods

		public OFCSchedule Schedule
		{
			get { return _objSchedule; }
		}
		
		public bool IsCurrentPage
		{
			get { return _isCurrentPage; }

			set
			{
				// The early return makes PropertyChanged fire only on a real change.
				if (value == _isCurrentPage)
				{
					return;
				}

				_isCurrentPage = value;

				this.OnPropertyChanged("IsCurrentPage");
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			var vPropertyChanged = PropertyChanged;
			if (vPropertyChanged != null)
			{
				vPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Public counterpart of OnPropertyChanged, so code outside the class hierarchy can raise
		/// notifications.
		/// </summary>
		public void FirePropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Reports whether the page's state is acceptable; the shown implementation shows a message
		/// box before returning false.
		/// </summary>
		internal abstract bool CheckMessage();
		public abstract void Dispose();

		#endregion
	}

	public class ScheduleKeynotePageViewModel : ScheduleWizardPageViewModelBase
	{
		#region private properties

		private string _sFieldSelected;
		private ScheduleWizardKeynote _pageWizKeynote;

		#endregion
		#region constructor

		public ScheduleKeynotePageViewModel(OFCSchedule objSchedule, ScheduleWizardRunMode eMode)
			: base(objSchedule, eMode)
		{	
		}

		#endregion

		#region base class properties

		public override string DisplayName
		{
			get
			{
				return Properties.Resources.dlgBomKeynotesPageName;
			}
		}

		#endregion

		#region page view properties

		/// <summary>
		/// IsVisible, UseLeader and TagType pass straight through to the schedule and raise no
		/// change notifications.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return Schedule.KeynoteVisible;
			}
			set
			{
				Schedule.KeynoteVisible = value;
			}
		}

		public bool UseLeader
		{
			get
			{
				return Schedule.UseLeaderInKeynote;
			}
			set
			{
				Schedule.UseLeaderInKeynote = value;
			}
		}

		public System.Drawing.Color TagColor
		{
			get
			{
				// The stored text must parse as a 16-bit number, or Convert throws. The value read
				// back is whatever ACItoColor gives for the stored index, not the exact colour
				// that was assigned.
				short vAci = Convert.ToInt16(Schedule.KeynoteColor);
				return Utils.OFCUtils.ACItoColor(vAci);
			}
			set
			{
				Schedule.KeynoteColor = Utils.OFCUtils.ColorToACI(value).ToString();

				FirePropertyChanged("TagColor");
				FirePropertyChanged("TagColorBrush");         // Needed for TagColorBrush binding to be updated if color changed.
				FirePropertyChanged("TagColorName");
			}
		}

		public SolidColorBrush TagColorBrush
		{
			get
			{
				
				System.Drawing.Color vColor = TagColor;
				// TagColor is read four times, and each read parses the stored index again; all
				// four reads give the same colour as long as the schedule is not changed in
				// between.
				return new SolidColorBrush(System.Windows.Media.Color.FromArgb(vColor.A, TagColor.R, TagColor.G, TagColor.B));
			}
		}

		public string TagColorName
		{
			get
			{
				return Utils.OFCUtils.GetColorName(TagColor);
			}
		}

		public BRAVAFENScheduleTagType TagType
		{
			get
			{
				return Schedule.KeynoteTag;
			}
			set
			{
				Schedule.KeynoteTag = value;
			}
		}
		/// <summary>
		/// Rebuilt on every read: the fields for the wizard's current category come from the XML
		/// data, and the pre-fields are inserted at the front.
		/// </summary>
		public static List<OFCScheduleField> AvailableFields
		{
			get
			{
				List<OFCScheduleField> fields = null;

				BRAVAFENScheduleCADServices.DoFieldsFromCategory(Data.XMLDataReader.FieldClassesFromCategory(Service.ScheduleWizardService.Category), out fields);
				fields.InsertRange(0, OFCScheduleField.CreatePreFields());


				return fields;
			}
		}
		
		public string Text
		{
			get
			{
				// The schedule keeps keynote text in en-US form; it is converted to the current
				// culture for display and back again when set.
				return BRAVAFENScheduleCultureService.KeynoteToCurrentCulture(Schedule.KeynoteText);
			}
			set
			{
				Schedule.KeynoteText = BRAVAFENScheduleCultureService.KeynoteToEnUs( value);
				FirePropertyChanged("Text");
			}
		}

		public List<string> ShowLstFields
		{
			get
			{
				List<OFCScheduleField> fields = AvailableFields;
				List<String> shows = new List<string>();

				foreach (OFCScheduleField field in fields)
				{
					// Each name is wrapped in brackets, so a field shown as Width becomes [Width].
					// The order follows AvailableFields, with the pre-fields first.
					shows.Add("[" + field.ShowName + "]");
				}

 				return shows;
			}
		}

		public string FieldSel
		{
			get
			{
				return _sFieldSelected;
			}
			set
			{
				_sFieldSelected = value;
			}
		}

		public ScheduleWizardKeynote PageWizKeynote
		{
			get { return _pageWizKeynote; }
			set { _pageWizKeynote = value; }
		}
		#endregion

		#region page view methods

		internal override bool CheckMessage()
		{
			// The checks run in order, category first and then filter; the first failure shows its
			// message and returns false.
			if (Schedule.Category == null)
			{
				MessageBox.Show(Properties.Resources.dlgBomMsgSelectCategory, Properties.Resources.dlgBomMsgSelectCategoryCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return false;
			}
			if (Schedule.ScheduleProductFilter == BRAVAFENScheduleProductFilterView.Empty)
			{
				MessageBox.Show(Properties.Resources.dlgBomMsgSelectFilter, Properties.Resources.dlgBomMsgSelectFilterCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return false;
			}

			return true;
		}

		public virtual void cmdSetColor()
		{

			System.Windows.Forms.ColorDialog dlgNewColor = new System.Windows.Forms.ColorDialog();
			dlgNewColor.Color = TagColor;
			dlgNewColor.AllowFullOpen = true;
			if (dlgNewColor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				TagColor = dlgNewColor.Color;
			}
		}

		public virtual bool cmdInsertKey(object parameter)
		{
			RichTextBox target = parameter as RichTextBox;
			if (target != null)
			{
				if (FieldSel != null)
				{
					TextRange rangeOfText = new TextRange(target.Document.ContentStart, target.Document.ContentEnd);
					// An empty document still contains one paragraph, whose text is "\r\n".
					// Trimming it sets the document text to an empty string before the field is
					// inserted.
					if (rangeOfText.Text.Length == 2)  // count \r\n is 2
					{
						if (rangeOfText.Text == "\r\n")
						{
							rangeOfText.Text = rangeOfText.Text.TrimStart('\r', '\n');

						}
					}

					// Inserts at the current caret position. The method returns true whether or
					// not anything was inserted.
					target.CaretPosition.InsertTextInRun(FieldSel);
				}
			}

			return true;
		}

		#region Commands

		/// <summary>
		/// A new command is built on each read, unlike the cached commands in ScheduleSelection.
		/// </summary>
		public virtual ICommand icmdSetColor
		{
			get
			{
				return new PELRIMEX.Common.Interface.General.Command.RelayCommand(
					  () => cmdSetColor()
					  );
			}
		}

		public virtual ICommand icmdInsertKey
		{
			get
			{
				// The command hands its parameter to cmdInsertKey, which expects the target
				// RichTextBox.
				return new Utils.ParamICommand()
					{
						Function = cmdInsertKey
					};
			}
		}
		#endregion
		
		#endregion

		#region IDisposable Members

		/// <summary>
		/// The page holds nothing to release, so Dispose does nothing.
		/// </summary>
		public override void Dispose()
		{
		}

		#endregion
	}
}
