using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using HILAPI.torneTec.Extensions;
using SignalEditorExample;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.DotNetAdapter;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ViewLibrary.Tests
{
    /// <summary>
    /// Runs the tests on one UI thread with a message loop, each on a new host example window.
    /// </summary>
    public static class Host
    {
        private static Form loop;

        static Host()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Form window = null;
            Thread thread = new Thread(() =>
            {
                window = new Form();
                // The handle binds Invoke to this thread before anything is invoked.
                window.Handle.ToString();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            loop = window;
        }

        /// <summary>Runs the test on the UI thread with a new example window shown.</summary>
        public static void Run(Action<HostForm> test)
        {
            Exception failure = null;
            loop.Invoke((Action)(() =>
            {
                HostForm form = new HostForm();
                try
                {
                    MessageHandlerBase.Submitted.Clear();
                    form.Show();
                    Application.DoEvents();
                    test(form);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    form.Close();
                    MessageHandlerBase.Answer = null;
                    // ShutDown ends the library for good; the next test starts it as a new host would.
                    foreach (Type single in new[] { typeof(ViewController), typeof(CurrentContext), typeof(CommandManager), typeof(MessageAdapter), typeof(STAHelper) })
                        single.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }));
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        public static SignalDescriptionControl Row(this HostForm form, string name)
        {
            return form.SetControl.SignalDict[form.Generator.SignalDescriptionSet.GetByName(name)];
        }

        public static IDSSegmentSignalDescription Signal(this HostForm form, string name)
        {
            return (IDSSegmentSignalDescription)form.Generator.SignalDescriptionSet.GetByName(name);
        }

        /// <summary>Writes a property through the host's grid, as a committed grid cell does.</summary>
        public static void SetInGrid(this HostForm form, string property, object value)
        {
            TypeDescriptor.GetProperties(form.Grid.SelectedObject)[property].SetValue(form.Grid.SelectedObject, value);
        }

        /// <summary>Selects the items alone, as clicks on them do.</summary>
        public static void Select(params ISelectable[] items)
        {
            CurrentContext.Instance.Clear();
            foreach (ISelectable item in items)
                CurrentContext.Instance.AddElement(item);
        }

        /// <summary>Edits a property of what the grid shows through its editor, as the user does.</summary>
        public static void Edit(this HostForm form, string property, Action<Control> user)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(form.Grid.SelectedObject)[property];
            UITypeEditor editor = (UITypeEditor)descriptor.GetEditor(typeof(UITypeEditor));
            EditorService service = new EditorService(user);
            editor.EditValue(new GridContext(form.Grid.SelectedObject, descriptor), service, descriptor.GetValue(form.Grid.SelectedObject));
        }

        public static T Find<T>(this Control control, string name) where T : Control
        {
            return (T)control.Controls.Find(name, true)[0];
        }

        /// <summary>Calls a method of the target by reflection, also a non-public or inherited one.</summary>
        public static void Call(object target, string method, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                if (found != null)
                {
                    found.Invoke(target, args);
                    return;
                }
            }
            throw new MissingMethodException(method);
        }

        /// <summary>
        /// A drag begun behind the licence gate: the drag data the source would carry, filled by
        /// ViewHelper.FillDragData as DragEnter fills it.
        /// </summary>
        public static DragEventArgs DragArgs(IDataObject data, int keyState, Point screen)
        {
            DragEventArgs e = new DragEventArgs(data, keyState, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.None);
            ViewHelper.FillDragData(e, null, null);
            ViewController.Instance.IsDragging = true;
            return e;
        }

        /// <summary>Drags the data over a point of the row and drops it there (key state 8 = Ctrl).</summary>
        public static void Drop(SignalDescriptionControl row, IDataObject data, PointF at, int keyState = 0)
        {
            DragEventArgs e = DragArgs(data, keyState, row.PointToScreen(Point.Round(at)));
            Call(row, "GraphicSignalDescription_DragOver", row, e);
            Call(row, "SignalDescriptionControl_DragDrop", row, e);
        }

        private class GridContext : ITypeDescriptorContext
        {
            public GridContext(object instance, PropertyDescriptor descriptor)
            {
                Instance = instance;
                PropertyDescriptor = descriptor;
            }

            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            public IContainer Container { get { return null; } }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return null; }
        }
    }
}

namespace ViewLibrary.Tests
{
    /// <summary>
    /// The grid's editor service: a drop-down or dialog is handed to the test's user, who works
    /// its controls, instead of being shown.
    /// </summary>
    public class EditorService : System.Windows.Forms.Design.IWindowsFormsEditorService, IServiceProvider
    {
        private readonly Action<Control> user;

        public EditorService(Action<Control> user)
        {
            this.user = user;
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService) ? this : null;
        }

        public void DropDownControl(Control control)
        {
            user(control);
        }

        public void CloseDropDown()
        {
        }

        public DialogResult ShowDialog(Form dialog)
        {
            dialog.Show();
            user(dialog);
            DialogResult result = dialog.DialogResult;
            dialog.Hide();
            return result;
        }
    }
}
