using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EVDERIA.Com;
using ValvaVex.BusinessSytem;
using Xunit;

namespace NoahSync4.Tests
{
    /// <summary>The wait dialog, its timer ticks driven here instead of once a second.</summary>
    public class FileSubmitedScreenTests
    {
        static void Tick(FileSubmitedScreen screen, int times)
        {
            MethodInfo tick = typeof(FileSubmitedScreen).GetMethod("timer_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < times; i++)
            {
                tick.Invoke(screen, new object[] { null, EventArgs.Empty });
            }
        }

        [Fact]
        public void T4_ClosesWhenTheSubmittedFileIsTaken()
        {
            string file = Path.GetTempFileName();
            FileSubmitedScreen screen = new FileSubmitedScreen();
            screen.filePath = file;
            screen.Show();

            Tick(screen, 29);
            Assert.True(screen.Visible);

            // Taken on the 30th tick: the dialog closes without the warning.
            File.Delete(file);
            Tick(screen, 1);
            Assert.True(screen.IsDisposed);
        }

        [Fact]
        public void ShownModallyStopsItsTimerWhenTheFileIsTaken()
        {
            string file = Path.GetTempFileName();
            FileSubmitedScreen screen = new FileSubmitedScreen();
            screen.filePath = file;
            screen.Shown += (sender, e) => { File.Delete(file); Tick(screen, 1); };
            screen.ShowDialog();

            // Close only hides a modal dialog; no timer may tick on towards the 30th tick's warning.
            Assert.False(((System.Windows.Forms.Timer)typeof(FileSubmitedScreen).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen)).Enabled);
            screen.Dispose();
        }

        [Fact]
        public void WarnsAfterThirtyTicksWhileTheFileStays()
        {
            string file = Path.GetTempFileName();
            FileSubmitedScreen screen = new FileSubmitedScreen();
            screen.filePath = file;
            screen.Show();
            Tick(screen, 29);

            // The 30th tick shows the "not submitted" message, closed here, then the dialog closes.
            Func<Form> message = ToolsTests.CloseDialogSoon();
            Tick(screen, 1);

            Form shown = message();
            Assert.Contains(shown.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance),
                field => field.GetValue(shown) as string == LocalizedStringTable.Msg_DataNotSubmited);
            Assert.True(screen.IsDisposed);
            File.Delete(file);
        }

        [Fact]
        public void ClosesAtOnceWithoutAFile()
        {
            FileSubmitedScreen screen = new FileSubmitedScreen();
            screen.Show();
            Assert.True(screen.IsDisposed);
            // No timer is left ticking for the closed dialog.
            Assert.False(((System.Windows.Forms.Timer)typeof(FileSubmitedScreen).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen)).Enabled);
        }
    }
}
