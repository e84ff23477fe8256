// Stand-in for the CAD program's managed API: jigs (interactive dragging). The stand-in has no
// mouse: each acquisition reads the next line of the command input, and that answer is the final
// one, as the click that ends a drag.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum SamplerStatus
    {
        OK = 0,
        NoChange = 1,
        Cancel = 2
    }

    [Flags]
    public enum UserInputControls
    {
        GovernedByOrthoMode = 2,
        NullResponseAccepted = 8,
        Accept3dCoordinates = 256
    }

    public enum CursorType
    {
        NoSpecialCursor = 0,
        RubberBand = 3
    }

    public abstract class JigPromptOptions
    {
        protected JigPromptOptions(string message)
        {
            Message = message;
        }

        internal string Message { get; private set; }
        public UserInputControls UserInputControls { get; set; }
        public CursorType Cursor { get; set; }
    }

    public abstract class JigPromptGeometryOptions : JigPromptOptions
    {
        protected JigPromptGeometryOptions(string message)
            : base(message)
        {
        }

        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
    }

    public class JigPromptPointOptions : JigPromptGeometryOptions
    {
        public JigPromptPointOptions(string message)
            : base(message)
        {
        }
    }

    public class JigPromptAngleOptions : JigPromptGeometryOptions
    {
        public JigPromptAngleOptions(string message)
            : base(message)
        {
        }
    }

    public class JigPromptDistanceOptions : JigPromptGeometryOptions
    {
        public JigPromptDistanceOptions(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The jig's acquisitions: a point as x,y[,z] (user coordinates); an angle in degrees or as a
    /// point seen from the base point; a distance as a number or a point's distance from the base
    /// point; Enter where a null response is accepted.
    /// </summary>
    public class JigPrompts
    {
        private readonly Editor _objEditor;

        internal JigPrompts(Editor objEditor)
        {
            _objEditor = objEditor;
        }

        internal PromptResult LastResult { get; private set; }

        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            PromptPointResult objResult = null;
            Acquire(options, sAnswer =>
            {
                Point3d ptValue;
                if (!Editor.TryParsePoint(sAnswer, out ptValue))
                {
                    return false;
                }
                ptValue = ptValue.TransformBy(_objEditor.CurrentUserCoordinateSystem);
                _objEditor.OnPointInput(ptValue);
                objResult = new PromptPointResult(PromptStatus.OK, sAnswer, ptValue);
                return true;
            }, (enStatus, sText) => objResult = new PromptPointResult(enStatus, sText, new Point3d()));
            LastResult = objResult;
            return objResult;
        }

        public PromptDoubleResult AcquireAngle(JigPromptAngleOptions options)
        {
            PromptDoubleResult objResult = null;
            Acquire(options, sAnswer =>
            {
                double dDegrees;
                Point3d ptValue;
                if (Editor.TryParseNumber(sAnswer, out dDegrees))
                {
                    // A typed angle is always taken as degrees here. AutoCAD reads it in the
                    // drawing's angle units (AUNITS).
                    objResult = new PromptDoubleResult(PromptStatus.OK, sAnswer, dDegrees * Math.PI / 180);
                    return true;
                }
                if (options.UseBasePoint && Editor.TryParsePoint(sAnswer, out ptValue))
                {
                    Vector3d vecTo = options.BasePoint.TransformBy(_objEditor.CurrentUserCoordinateSystem.Inverse()).GetVectorTo(ptValue);
                    double dAngle = Math.Atan2(vecTo.Y, vecTo.X);
                    objResult = new PromptDoubleResult(PromptStatus.OK, sAnswer, dAngle < 0 ? dAngle + 2 * Math.PI : dAngle);
                    return true;
                }
                return false;
            }, (enStatus, sText) => objResult = new PromptDoubleResult(enStatus, sText, 0));
            LastResult = objResult;
            return objResult;
        }

        public PromptDoubleResult AcquireDistance(JigPromptDistanceOptions options)
        {
            PromptDoubleResult objResult = null;
            Acquire(options, sAnswer =>
            {
                double dDistance;
                Point3d ptValue;
                if (Editor.TryParseNumber(sAnswer, out dDistance))
                {
                    objResult = new PromptDoubleResult(PromptStatus.OK, sAnswer, dDistance);
                    return true;
                }
                if (options.UseBasePoint && Editor.TryParsePoint(sAnswer, out ptValue))
                {
                    objResult = new PromptDoubleResult(PromptStatus.OK, sAnswer, options.BasePoint.DistanceTo(ptValue.TransformBy(_objEditor.CurrentUserCoordinateSystem)));
                    return true;
                }
                return false;
            }, (enStatus, sText) => objResult = new PromptDoubleResult(enStatus, sText, 0));
            LastResult = objResult;
            return objResult;
        }

        private void Acquire(JigPromptOptions objOptions, Func<string, bool> funcParse, Action<PromptStatus, string> actOther)
        {
            string sMessage = objOptions.Message ?? "";
            while (true)
            {
                string sAnswer = ApplicationServices.CommandLine.Prompt(sMessage);
                if (sAnswer == null)
                {
                    actOther(PromptStatus.Cancel, "");
                    return;
                }
                if (sAnswer.Length == 0 && (objOptions.UserInputControls & UserInputControls.NullResponseAccepted) != 0)
                {
                    actOther(PromptStatus.None, "");
                    return;
                }
                if (funcParse(sAnswer))
                {
                    return;
                }
                _objEditor.WriteMessage("\nInvalid input.\n");
            }
        }
    }

    public abstract class Jig
    {
        /// <summary>
        /// Reads the input (through the prompts) and keeps what changed.
        /// </summary>
        protected internal abstract SamplerStatus Sampler(JigPrompts prompts);

        /// <summary>
        /// Shows the jig's current state.
        /// </summary>
        internal abstract void Show();
    }

    public abstract class DrawJig : Jig
    {
        protected internal abstract bool WorldDraw(WorldDraw draw);

        internal override void Show()
        {
            WorldDraw(new WorldDraw());
        }
    }

    public abstract class EntityJig : Jig
    {
        private readonly Entity _objEntity;

        protected EntityJig(Entity entity)
        {
            _objEntity = entity;
        }

        protected Entity Entity
        {
            get { return _objEntity; }
        }

        protected internal abstract bool Update();

        internal override void Show()
        {
            Update();
        }
    }
}
