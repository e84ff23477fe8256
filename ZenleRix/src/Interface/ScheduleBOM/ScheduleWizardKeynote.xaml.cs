/*
 * Turns the keynote rich text box into a field-aware editor. After each edit, the whole document
 * is rebuilt so that bracketed field names show in bold blue. The caret is then put back at the
 * same text position, and the plain text is passed to the view model. The bDoCheck flag is shared
 * by these steps so the handler does not react to its own rebuild. On load, the view model's text
 * is written into the box, which sets off the same highlighting pass.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ZenleRix.Interface.ScheduleBOM.Data;
using ZenleRix.Interface.ScheduleBOM.Service;
using ZenleRix.Interface.ScheduleBOM.ViewModel;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;

namespace ZenleRix.Interface.ScheduleBOM
{
    /// <summary>
    /// Interaction logic for ScheduleWizardKeynote.xaml
    /// </summary>
    public partial class ScheduleWizardKeynote : UserControl 
    {
        /// <summary>
        /// This guard is needed because replacing the document inside tbText_TextChanged raises
        /// TextChanged again, and those nested calls must be skipped.
        /// </summary>
        private bool bDoCheck = true;

        public ScheduleWizardKeynote()
        {
            InitializeComponent();
        }
        
        private void tbText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (bDoCheck)
            {
                bDoCheck = false;
                TextRange txt = new TextRange(rtbText.Document.ContentStart, rtbText.Document.ContentEnd);
                string s = txt.Text;

                // remove the rogue line returns added by the dictionary editor box
                if (txt.Text.Length >= 2)
                {
                    // Drops the last two characters; text shorter than two characters is kept
                    // whole.
                    s = s.Substring(0, s.Length - 2);
                }

                Paragraph p2 = new Paragraph();
                int oc = rtbText.Document.ContentStart.GetOffsetToPosition(rtbText.CaretPosition);
                // The text before the caret is saved before the document is replaced, because it
                // is the only way to find the matching caret spot in the rebuilt content.
                TextRange tr = new TextRange(rtbText.Document.ContentStart, rtbText.CaretPosition);
                string stext = tr.Text;
                List<OFCScheduleField> fields = null;
                // The field list comes from the current ScheduleWizardService.Category, with the
                // fields from OFCScheduleField.CreatePreFields put in front.
                BRAVAFENScheduleCADServices.DoFieldsFromCategory(XMLDataReader.FieldClassesFromCategory(ScheduleWizardService.Category), out fields);
                fields.InsertRange(0, OFCScheduleField.CreatePreFields());

                // Each field's ShowName in square brackets becomes a split delimiter, so a field
                // shown as Width gives "[Width]".
                string[] sDelims = new string[fields.Count];
                int count = 0;

                foreach (OFCScheduleField bravafenField in fields)
                {
                    sDelims[count] = "[" + bravafenField.ShowName + "]";
                    count++;
                }

                string[] delims = sDelims;

                // Splitting on the delimiters gives the plain text between field tokens, so
                // "a[Width]b" splits into "a" and "b".
                string[] areas = s.Split(delims, StringSplitOptions.None);
                int n = 0;
                List<string> words = new List<string>();
                for (int i = 0; i < areas.Length; i++)
                {
                    // Rebuilds each removed token by moving offset n past the current area and
                    // taking the text up to and including the next ']'. For "a[Width]b", n becomes
                    // 1, then IndexOf gives 7, the length is 7, the token is "[Width]", and n ends
                    // at 8.
                    if (i < areas.Length - 1)
                    {
                        n += areas[i].Length;
                        int length = s.IndexOf(@"]", n) - n + 1;
                        string str = s.Substring(n, length);
                        words.Add(str);
                        n += str.Length;
                    }
                }
                // Plain runs and styled token runs are interleaved, so n areas produce n-1
                // highlighted runs.
                for (int i = 0; i < areas.Length; i++)
                {
                    Run r1 = new Run(areas[i]);
                    p2.Inlines.Add(r1);
                    if (i < areas.Length - 1)
                    {
                        Run r2 = new Run(words[i]);
                        r2.Foreground = new SolidColorBrush(Colors.Blue);
                        r2.FontWeight = FontWeights.Bold;
                        p2.Inlines.Add(r2);
                    }
                }

                rtbText.Document.Blocks.Clear();
                rtbText.Document.Blocks.Add(p2);

                // Document offsets count formatting symbols as well as characters, so the old
                // offset cannot be reused. The loop scans forward until the text before the
                // pointer equals the text saved from before the caret, and if nothing matches, the
                // last pointer tried is used.
                TextPointer pt = rtbText.Document.ContentStart.GetPositionAtOffset(stext.Length);
                for (int i = stext.Length; i <= this.rtbText.Document.ContentStart.GetOffsetToPosition(this.rtbText.Document.ContentEnd); i++)
                {
                    pt = rtbText.Document.ContentStart.GetPositionAtOffset(i);
                    string s2 = new TextRange(rtbText.Document.ContentStart, pt).Text;
                    if (s2 == stext)
                        break;
                }
                rtbText.CaretPosition = pt;

                ScheduleKeynotePageViewModel viewModel = this.DataContext as ScheduleKeynotePageViewModel;
                if (viewModel != null)
                {
                    viewModel.Text = s;
                }
                bDoCheck = true;
            }
        }

 
        /// <summary>
        /// Writing viewModel.Text into the box raises TextChanged, which applies the highlighting
        /// to the loaded text.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ScheduleKeynotePageViewModel viewModel = this.DataContext as ScheduleKeynotePageViewModel;
            if (viewModel != null)
            {
                viewModel.FirePropertyChanged("ShowLstFields");
                TextRange txt = new TextRange(rtbText.Document.ContentStart, rtbText.Document.ContentEnd);
                txt.Text = viewModel.Text;
            }
        }
    }
}
