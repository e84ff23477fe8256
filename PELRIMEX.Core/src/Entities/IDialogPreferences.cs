/*
 * Read-only UI preferences covering palette start-up, finishes dialog choice, automatic rendering
 * with its time, and cloud context.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IDialogPreferences
    {
        bool AutoStartPalette { get; }

        bool UseNewFinishesDialog { get; }

        bool AutoRender { get; }

        int AutoRenderTime { get; }

        bool SmartPaletteCloudContext { get; }

    }
}
