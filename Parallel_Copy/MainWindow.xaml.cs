using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace Parallel_Copy
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //Variables
        static string SourcePath;
        static bool IsFolderSelected;
        static string UserSelectedFolder;
        private static int NumberOfDestinations;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void MainUI_Loaded(object sender, RoutedEventArgs e)
        {
            IsFolderSelected = false;
            NumberOfDestinations = 0;
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            //Close Application Action For Before Making a Copy
            Application.Current.Shutdown();
        }

        private void SelectFileButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            //Get Only One File
            openFileDialog1.Multiselect = false;
            var result = openFileDialog1.ShowDialog();
            if (result == true)
            {
                SourcePath = openFileDialog1.FileName;
                IsFolderSelected = false;
                SourcePathTextBox.Text = SourcePath;
                AddDestinationButton.IsEnabled = true;
                RemoveDestination.IsEnabled = true;
                DestinationList.Items.Clear();
                NumberOfDestinations = 0;
            }
            else
            {
                return;
            }
        }

        private void SelectFolderButton_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SourcePath = fbd.SelectedPath;
                IsFolderSelected = true;
                SourcePathTextBox.Text = SourcePath;
                AddDestinationButton.IsEnabled = true;
                RemoveDestination.IsEnabled = true;
                // Kept apart from SourcePath so its length can be used to cut each file's relative
                // path.
                // A drive root such as "C:\" loses its trailing separator, which is not counted twice.
                UserSelectedFolder = fbd.SelectedPath.TrimEnd(Path.DirectorySeparatorChar);
                fbd.Dispose();
                DestinationList.Items.Clear();
                NumberOfDestinations = 0;
            }
            else
            {
                return;
            }
        }

        private void AddDestinationButton_Click(object sender, RoutedEventArgs e)
        {
            // The limit is checked before any dialog opens, so the count never goes past 4 through
            // this handler.
            if (NumberOfDestinations > 4 || NumberOfDestinations == 4)
            {
                MessageBox.Show("Maximum Number Of 4 Destinations is Allowed");
            }
            else
            {
                if (IsFolderSelected == true)
                {
                    FolderBrowserDialog fbd = new FolderBrowserDialog();
                    if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        DestinationList.Items.Add(fbd.SelectedPath);
                        fbd.Dispose();
                        NumberOfDestinations++;
                        if (NumberOfDestinations > 4 || NumberOfDestinations == 4)
                            MessageBox.Show("It's Recommended That You Close Any Other Operating Applications First.");


                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    SaveFileDialog dialog = new SaveFileDialog();
                    var result = dialog.ShowDialog();
                    if (result == true)
                    {
                        // Compares only the extensions, with an exact, case-sensitive match. For
                        // example, ".TXT" and ".txt" are rejected as different.
                        if (Path.GetExtension(dialog.FileName) != Path.GetExtension(SourcePath))
                        {
                            MessageBox.Show("Source And Destination File Extensions Are Not A Match.");
                            return;
                        }
                        DestinationList.Items.Add(dialog.FileName);
                        NumberOfDestinations++;
                    }
                }
                StartButton.IsEnabled = true;
            }
        }

        private void RemoveDestination_Click(object sender, RoutedEventArgs e)
        {
            if (DestinationList.SelectedItem == null)
            {
                MessageBox.Show("Please Select An Item First");
            }
            else
            {
                DestinationList.Items.Remove(DestinationList.SelectedItem.ToString());
                NumberOfDestinations--;
                // Start is disabled once no destination is left, until Add enables it again.
                if (NumberOfDestinations == 0 || NumberOfDestinations < 0)
                {
                    StartButton.IsEnabled = false;
                }
            }

        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsFolderSelected == false)
            {
                try
                {
                    //Values
                    List<string> DestPaths = new List<string>();
                    foreach (string item in DestinationList.Items)
                    {
                        DestPaths.Add(item);
                    }

                    //Copy
                    bool Copied = false;
                    ThreadStart start = () => Copied = CopyTheseFile(SourcePath, DestPaths, NumberOfDestinations);
                    Thread thread = new Thread(start);
                    thread.Start();
                    StartButton.IsEnabled = false;
                    AddDestinationButton.IsEnabled = false;
                    SelectFileButton.IsEnabled = false;
                    SelectFolderButton.IsEnabled = false;
                    // Blocks this handler until the copy ends. The buttons are re-enabled only
                    // afterwards.
                    thread.Join();
                    StartButton.IsEnabled = true;
                    AddDestinationButton.IsEnabled = true;
                    SelectFileButton.IsEnabled = true;
                    SelectFolderButton.IsEnabled = true;
                    // A failed copy has already shown its error.
                    if (Copied)
                        MessageBox.Show("Done!");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            else
            {
                // Includes files in all subfolders. An empty folder gives a maximum of 0 and the
                // loop does not run.
                // A subfolder that cannot be read, such as a drive root's System Volume
                // Information, stops the copy before it starts.
                string[] Files;
                try
                {
                    Files = Directory.GetFiles(SourcePath, "*", SearchOption.AllDirectories);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                ProgressBar1.Value = 0;
                ProgressBar1.Maximum = Files.Length;
                List<string> DestinationFilesPaths = new List<string>();
                //Now In List

                foreach (string SF in Files)
                {
                    // The same list is reused for every file. Clearing it first leaves exactly one
                    // path per destination.
                    DestinationFilesPaths.Clear();
                    // This cuts the selected folder and one separator off the front of the file
                    // path. With "C:\Src" (6 chars) and "C:\Src\a\b.txt", removing 7 chars leaves
                    // "a\b.txt", and a destination "D:\Out" gives "D:\Out\a\b.txt".
                    foreach (string item in DestinationList.Items)
                    {
                        //Add File With Full Path To Destination Folder. This For-Loop Is For Folders/Multi-Files
                        DestinationFilesPaths.Add(Path.Combine(Path.GetFullPath(item), SF.Remove(0, UserSelectedFolder.Length + 1)));
                    }

                    //Copy
                    ThreadStart start1 = () => CopyTheseFile(SF, DestinationFilesPaths, NumberOfDestinations);
                    // The lambda captures the shared list. The Join below completes before the
                    // next Clear changes it.
                    Thread thread = new Thread(start1);
                    thread.Start();
                    StartButton.IsEnabled = false;
                    AddDestinationButton.IsEnabled = false;
                    SelectFileButton.IsEnabled = false;
                    SelectFolderButton.IsEnabled = false;
                    thread.Join();
                    StartButton.IsEnabled = true;
                    AddDestinationButton.IsEnabled = true;
                    SelectFileButton.IsEnabled = true;
                    SelectFolderButton.IsEnabled = true;
                    // Progress moves by one file only after that file's copy has joined.
                    ProgressBar1.Value = ProgressBar1.Value + 1;
                    ProgressBar1.UpdateLayout();
                }
            }
        }
        /// <summary>
        /// Reads the source once and writes each block to every open destination. Only the first
        /// DestinationCount paths are opened, so the count must not exceed the number of paths.
        /// Returns false once a failed copy has shown its error.
        /// </summary>
        private static bool CopyTheseFile(string SourcePath, List<string> DestinationPaths, int DestinationCount)
        {
            //Values
            FileStream Source = null;

            List<FileStream> Dest = new List<FileStream>();
            try
            {
                Source = File.OpenRead(SourcePath);
                for (int i = 0; i < DestinationCount; i++)
                {
                    try
                    {
                        //Some Files Are In Deep Directories. Create Them If They Don't Exist.
                        Dest.Add(new FileStream(DestinationPaths[i], FileMode.Create));
                    }
                    catch
                    {
                        //Create Directory And Try Again.
                        Directory.CreateDirectory(Path.GetDirectoryName(DestinationPaths[i]));
                        // Any failure on the first open leads here. The parent folder is created and
                        // the open is tried once more. If this also fails, the catch below shows the
                        // error before the copy starts.
                        Dest.Add(new FileStream(DestinationPaths[i], FileMode.Create));
                    }
                }
                //IOControllers
                const int BufferSize = 524288;
                int Count = 0;
                // 524288 bytes is 512 KiB. A 1,300,000-byte file takes reads of 524288, 524288 and
                // 251424, and then a read of 0 ends the loop.
                byte[] Buffer = new byte[BufferSize];

                //Copy File In Parallel
                while ((Count = Source.Read(Buffer, 0, BufferSize)) != 0)
                {
                    // Each block goes to every destination before the next read, so the slowest
                    // target sets the pace for all.
                    foreach (FileStream item in Dest)
                    {
                        item.Write(Buffer, 0, Count);
                    }
                }
            }
            catch
            {
                // The error is shown here and not rethrown, so the caller's Join returns normally;
                // false tells it to leave out its "Done!" message.
                MessageBox.Show("Error In Copying The File(s)");
                return false;
            }
            finally
            {
                //IO Clean Up
                Source?.Dispose();
                // Disposing flushes each destination and closes it, even after a failed write.
                foreach (FileStream item in Dest)
                {
                    item.Dispose();
                }
            }
            return true;
        }
    }
}
