/*
 * Declares two void delegate types, each taking a single UpdateProcessResult argument.
 */
using System.Web.Services;
using System.Windows.Forms;

using PelreNor.Windows.Controls;

namespace PelreNor.LiveUpdater.ClientAPI
{
    public delegate void UpdateCancelledHandler(UpdateProcessResult objResult);
    public delegate void UpdateFinishedHandler(UpdateProcessResult objResult);
}
