// Stand-in for the CAD program's managed API: the interface of an add-in's start class.
namespace Autodesk.AutoCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }
}
