/*
 * Tests that drive Form1 end to end. Record writes a temporary binary recording, Answering runs an
 * action while a Windows Forms timer answers each dialog that appears, and ClickOpenFile shows the
 * form and presses its open button under that answerer. The facts check that the entry point opens
 * the main window, that a valid recording yields a CSV of roll, pitch and yaw per frame, that an
 * invalid one raises message boxes, and how Import_bin_data handles truncated, unknown-type and
 * missing files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Q2E.Tests
{
    public class Q2ETests
    {
        /// <summary>
        /// h is cos 45° = sin 45° (about 0.7071). With q0 as the scalar part, {h,0,0,h} is a 90°
        /// turn about z and {h,0,h,0} a 90° turn about y.
        /// </summary>
        static readonly double h = Math.Sqrt(0.5);
        static readonly double[] identity = { 1, 0, 0, 0 }, z90 = { h, 0, 0, h }, zMinus90 = { h, 0, 0, -h }, y90 = { h, 0, h, 0 };

        /// <summary>
        /// Writes a recording in the layout Import_bin_data reads: each column has five series,
        /// time then q0 to q3, and frame i holds every column's time i and quaternion i.
        /// </summary>
        static string Record(string header, string type, params (string name, double[][] quaternions)[] columns)
        {
            // A fresh GUID name keeps each recording apart from those of other tests.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // BinaryWriter writes each string with a length prefix, so the reader must read
                // them back with ReadString.
                writer.Write(header);
                writer.Write("TYPE");
                writer.Write(type);
                writer.Write("COL");
                // The column count is a single byte, so at most 255 columns fit.
                writer.Write((byte)columns.Length);
                writer.Write("SUB");
                writer.Write((byte)5);
                foreach (var column in columns)
                {
                    writer.Write(column.name);
                    foreach (var series in new[] { "time", "q0", "q1", "q2", "q3" })
                    {
                        writer.Write(series);
                    }
                }
                // The type string is written a second time, just before the frame data.
                writer.Write(type);
                // The frame count comes from the first column, so every column must hold at least
                // as many quaternions.
                for (int i = 0; i < columns[0].quaternions.Length; i++)
                {
                    foreach (var column in columns)
                    {
                        // Each column adds 40 bytes per frame: the time as a double, then four
                        // quaternion doubles.
                        writer.Write((double)i);
                        foreach (var q in column.quaternions[i])
                        {
                            writer.Write(q);
                        }
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Runs act while a timer answers each dialog as a user would: the open-file dialog gets
        /// path and Open; a message box is noted as "caption: text" and gets OK. Returns the notes.
        /// </summary>
        static List<string> Answering(Form main, string path, Action act)
        {
            var seen = new List<string>();
            // This timer ticks on the UI thread, so it only fires while act pumps messages, for
            // example inside a modal dialog.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The query is copied with ToList because clicking a button closes a form and
                // changes OpenForms.
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible).ToList())
                {
                    var buttons = dialog.Controls.OfType<Button>().ToList();
                    var open = buttons.FirstOrDefault(b => b.Text == "Open");
                    if (open != null)
                    {
                        // The file-name box is found by the text it holds before anything is typed
                        // in.
                        dialog.Controls.OfType<ComboBox>().First(c => c.Text == "openFileDialog1").Text = path;
                        open.PerformClick();
                    }
                    else
                    {
                        // Mono's message box draws its text itself and keeps it in this field.
                        var text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        // If the field is absent, the note ends after "caption: ".
                        seen.Add($"{dialog.Text}: {text?.GetValue(dialog)}");
                        buttons.First(b => b.Text == "OK").PerformClick();
                    }
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                // The timer is disposed even when act throws, so it can't click dialogs in later
                // tests.
                timer.Dispose();
            }
            return seen;
        }

        static List<string> ClickOpenFile(Form1 form, string path)
        {
            form.Show();
            // PerformClick is passed as the Action, so the click runs inside Answering.
            return Answering(form, path, ((Button)form.Controls["button1"]).PerformClick);
        }

        [Fact]
        public void Start_opens_the_window()
        {
            string title = null, button = null;
            EventHandler idle = null;
            // The handler unhooks itself first so it runs only once, after Application.Run has
            // shown the window and gone idle.
            idle = (s, e) =>
            {
                Application.Idle -= idle;
                title = Application.OpenForms[0].Text;
                button = Application.OpenForms[0].Controls["button1"].Text;
                // Exit ends Run, which lets the Invoke below return.
                Application.Exit();
            };
            Application.Idle += idle;
            // Main takes no arguments, so it is invoked with null.
            typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
            Assert.Equal("Quaternion 2 Euler", title);
            Assert.Equal("Open File", button);
        }

        [Fact]
        public void Open_file_writes_the_angles_of_every_frame_beside_the_recording()
        {
            // Column A: yaw 90 is the reference, then yaw 0 gives -90 and yaw -90, wrapped into
            // 270, gives 180. Column B: 90 degrees about y is rounded past sin 1 and clamped.
            string path = Record("APEX_HEADER", "Kinematics",
                ("A", new[] { z90, identity, zMinus90 }),
                ("B", new[] { identity, y90, identity }));
            using (var form = new Form1())
            {
                Assert.Empty(ClickOpenFile(form, path));
                // The log lists the path, then the completion text exactly as the form spells it.
                Assert.Equal(new object[] { path, "Compeleted..." }, ((ListBox)form.Controls["log_list"]).Items.Cast<object>());
            }
            var lines = File.ReadAllLines(path + ".csv");
            // Each column name takes three cells: the name and two empty cells.
            Assert.Equal("A,,,B,,,", lines[0]);
            Assert.Equal("roll,pitch,yaw,roll,pitch,yaw,", lines[1]);
            var expected = new[]
            {
                new double[] { 0, 0, 90, 0, 0, 0 },
                new double[] { 0, 0, -90, 180, 90, 180 },
                new double[] { 0, 0, 180, 0, 0, 0 },
            };
            // Two header lines, plus one line per frame.
            Assert.Equal(expected.Length + 2, lines.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                // The trailing comma is trimmed, and rounding to 9 places absorbs floating-point
                // error.
                Assert.Equal(expected[i], lines[i + 2].TrimEnd(',').Split(',').Select(cell => Math.Round(double.Parse(cell), 9)));
            }
        }

        [Fact]
        public void Open_file_on_a_file_that_is_not_a_recording_shows_import_then_error_box()
        {
            // A wrong header string should make the import fail.
            string path = Record("NOT_A_RECORDING", "RAW", ("A", new[] { identity }));
            using (var form = new Form1())
            {
                var seen = ClickOpenFile(form, path);
                Assert.Equal(2, seen.Count);
                Assert.Equal("Import: This File is not VALID!", seen[0]);
                // The second box has an empty caption, so its note starts with ": ".
                Assert.StartsWith(": ", seen[1]);
                // Only the path is logged, with no completion line.
                Assert.Equal(new object[] { path }, ((ListBox)form.Controls["log_list"]).Items.Cast<object>());
            }
        }

        [Fact]
        public void Import_bin_data_reads_every_frame_and_gives_empty_for_unknown_type_or_missing_file()
        {
            string path = Record("APEX_HEADER", "RAW", ("A", new[] { identity, z90, y90 }), ("B", new[] { z90, z90, identity }));
            using (var form = new Form1())
            {
                List<ASCII_DATA> data = null, truncated = null, unknown = null, missing = null;
                // The path is null because no file dialog should open, and any message box would
                // make this list non-empty.
                Assert.Empty(Answering(form, null, () =>
                {
                    data = form.Import_bin_data(path);
                    // Eight appended bytes form less than a whole frame.
                    using (var stream = new FileStream(path, FileMode.Append))
                    {
                        stream.Write(new byte[8], 0, 8);
                    }
                    truncated = form.Import_bin_data(path);
                    unknown = form.Import_bin_data(Record("APEX_HEADER", "OTHER", ("A", new[] { identity })));
                    missing = form.Import_bin_data(path + ".missing");
                }));
                Assert.Equal(new[] { "A", "B" }, data.Select(c => c.name));
                Assert.Equal(new[] { "time", "q0", "q1", "q2", "q3" }, data[1].parameters_value.Select(p => p.name));
                Assert.Equal(new double[] { 0, 1, 2 }, data[1].time);
                // Series 1 is q0, the scalar part of column B's three quaternions: h, h, 1.
                Assert.Equal(new[] { h, h, 1 }, data[1].parameters_value[1].value);
                // Series 3 is q2 for column A, which is non-zero only for y90.
                Assert.Equal(new[] { 0, 0, h }, data[0].parameters_value[3].value);
                // A truncated trailing frame is left unread.
                Assert.Equal(new double[] { 0, 1, 2 }, truncated[0].time);
                // An unknown type gives an empty list, with no message box.
                Assert.Empty(unknown);
                Assert.Empty(missing);
            }
        }
    }
}
