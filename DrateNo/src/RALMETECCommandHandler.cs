/*
 * Runs a ribbon button's command by sending the button's CommandParameter text to the active
 * AutoCAD document's command line. Commands are always reported as executable, and parameters that
 * are not ribbon buttons are ignored.
 */
using System;
using System.Windows.Input;
using Autodesk.Windows;
using Autodesk.AutoCAD.ApplicationServices;
class RALMETECCommandHandler : ICommand
{        
    public virtual bool CanExecute(object parameter)
    {
        return true;
    }

    public virtual event EventHandler CanExecuteChanged;

    public virtual void Execute(object parameter)
    {
        RibbonButton Button = parameter as RibbonButton;
        if(Button != null) 
        {
            string commandname = Button.CommandParameter.ToString();
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            // The flags ask AutoCAD to activate the document, not to wrap up an inactive document,
            // and to echo the command.
            doc.SendStringToExecute(commandname, true, false, true);
        }       
    }
}
