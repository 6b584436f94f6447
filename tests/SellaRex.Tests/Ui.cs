// Test helpers: drive the screens as a user would (private controls and handlers reached by
// reflection), pump the message loop, answer the message boxes the screens show, and start the
// EWS stand-in that the tests sign in to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EwsServer;

namespace SellaRex.Tests
{
    static class Ui
    {
        /// <summary>The repository's top folder, five levels above tests/SellaRex.Tests/bin/Debug/net48.</summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        /// <summary>
        /// The sample file lies in a shared folder beside the repository's top folder.
        /// </summary>
        public static readonly string SamplePst = Path.GetFullPath(Path.Combine(Root, "../shared/testdata/sample.pst"));
        public static readonly string Ost = Path.Combine(Root, "testdata-npm/package/example/testdata/pstextractortest@outlook.com.ost");
        public const int EwsPort = 18089;
        /// <summary>
        /// Holds the text of every message box the watcher closed, in order. The watcher thread and
        /// the test thread both use it, so every access locks it.
        /// </summary>
        public static readonly List<string> Messages = new List<string>();
        /// <summary>A test's answer to a dialog other than a message box; runs on the dialog's thread.</summary>
        public static Action<Form> OnDialog;
        private static EwsStandIn ews;
        /// <summary>
        /// The watcher sees an open dialog on every pass; this set makes sure each dialog is
        /// answered only once.
        /// </summary>
        private static readonly HashSet<Form> answered = new HashSet<Form>();

        static Ui()
        {
            // Being a background thread, the watcher does not keep the test process alive when the
            // tests end.
            Thread watcher = new Thread(Watch) { IsBackground = true };
            watcher.Start();
        }

        public static EwsStandIn Ews
        {
            get
            {
                if (ews == null)
                {
                    // Built on first access with three accounts and their passwords; later
                    // accesses reuse it, so all tests share one server and the folders it stores.
                    ews = new EwsStandIn(new Dictionary<string, string>
                    {
                        { "admin@contoso.test", "Admin365" },
                        { "sample@contoso.test", "Sample365" },
                        { "pstextractortest@contoso.test", "Ost365" }
                    });
                    ews.Start(EwsPort);
                }
                return ews;
            }
        }

        private static void Watch()
        {
            while (true)
            {
                Thread.Sleep(100);
                Form[] forms;
                try
                {
                    // OpenForms can change while another thread opens or closes a form, which
                    // makes the enumeration throw; the watcher then skips that pass.
                    forms = Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                // Only forms that are visible and have a handle qualify, because BeginInvoke needs
                // a handle.
                foreach (Form form in forms.Where(f => f.IsHandleCreated && f.Visible && !answered.Contains(f)))
                {
                    // Message boxes are recognised by type name, and their text is read from a
                    // private field. Closing is posted to the form's own thread, because WinForms
                    // controls may only be touched there.
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        answered.Add(form);
                        lock (Messages)
                        {
                            Messages.Add((string)Field<object>(form, "msgbox_text"));
                        }
                        form.BeginInvoke(new MethodInvoker(form.Close));
                    }
                    else if (OnDialog != null && form.Modal)
                    {
                        answered.Add(form);
                        form.BeginInvoke(new MethodInvoker(() => OnDialog(form)));
                    }
                }
            }
        }

        /// <summary>Pumps the message loop until the condition holds.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 120)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("Waited " + seconds + " s; messages: " + string.Join(" | ", Message()));
                }
                // Pumping keeps the test thread's message loop running, so forms shown on it load,
                // handle input and receive the calls the watcher posts.
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        public static string[] Message()
        {
            lock (Messages)
            {
                // Returns a copy, so callers can read it while the watcher keeps adding.
                return Messages.ToArray();
            }
        }

        public static void ClearMessages()
        {
            lock (Messages)
            {
                Messages.Clear();
            }
        }

        public static T Field<T>(object target, string name)
        {
            // Walks up the base types, because GetField on a derived type does not return private
            // fields declared by a base.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void SetField(object target, string name, object value)
        {
            // Looks only at the object's own type, and only at non-public fields.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrowing the inner exception lets tests see the handler's own exception
                // instead of the reflection wrapper; its stack trace restarts here.
                throw ex.InnerException;
            }
        }

        public static void Click(object form, string handler)
        {
            // Passes the form as sender with empty arguments, the way a WinForms event handler is
            // called.
            Call(form, handler, form, EventArgs.Empty);
        }

        /// <summary>The main window with the given files added, as the user leaves it.</summary>
        public static Form1 MainWindow(params string[] files)
        {
            // The form is created but not shown; callers that need it visible pass it to Shown.
            Form1 main = new Form1();
            main.AddSourceFiles(files);
            return main;
        }

        /// <summary>Shows a form and pumps until it has loaded.</summary>
        public static T Shown<T>(T form) where T : Form
        {
            form.Show();
            WaitFor(() => form.Visible && form.IsHandleCreated);
            Application.DoEvents();
            return form;
        }

        /// <summary>Leaves only sample.pst's Inbox\Work checked in a migration screen's folder tree.</summary>
        public static void CheckOnlyWork(Form screen)
        {
            TreeView tree = Field<TreeView>(screen, "treeView1");
            // Unchecks the first root node, then checks the single node named Work anywhere in the
            // tree; Single fails if there are none or several.
            tree.Nodes[0].Checked = false;
            AllNodes(tree.Nodes).Single(n => n.Text == "Work").Checked = true;
        }

        public static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                // Depth-first, with each parent listed before its children.
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }
    }
}
