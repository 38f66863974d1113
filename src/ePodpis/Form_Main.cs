/*
 * Lets a user sign XML files with a certificate from the Windows store, either interactively or as
 * a batch run on a folder passed on the command line. On load the form writes the embedded native
 * signing libraries into the temp folder and puts that folder first in PATH so the EC2Xades
 * wrapper can load them. If a command-line argument is an existing directory, its top-level .xml
 * files are listed, the window is moved off screen, and a timer signs them all and exits the
 * application. Signing writes a .xades file next to each source file, or a .err file when that
 * file fails.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ePodpis
{
    public partial class Form_Main : Form
    {
        /// <summary>
        /// PATH as it was before Form_Main_Load prepended the temp folder; Form_Main_FormClosed
        /// writes it back.
        /// </summary>
        private string m_str_sysPATH = "";

        /// <summary>
        /// Destination for list-level errors. It stays empty in interactive use, so pokaz_error
        /// shows a message box; batch mode sets it to ePodpis.err inside the scanned folder.
        /// </summary>
        private string m_str_errFile = "";

        public Form_Main()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rewrites the file only when it is missing or its bytes differ from the resource, so a
        /// copy left by an earlier run is reused. The existing file is read whole for the
        /// comparison.
        /// </summary>
        private static void zapisz_biblioteke(String strFileName, byte[] arBytes)
        {
            if (File.Exists(strFileName) == false || File.ReadAllBytes(strFileName).SequenceEqual(arBytes) == false)
            {
                File.WriteAllBytes(strFileName, arBytes);
            }
        }

        /// <summary>
        /// An empty target means the user is present, so the error is shown in a dialog. Otherwise
        /// the text goes to the file.
        /// </summary>
        private void pokaz_error(String strFileName, String strError)
        {
            if (String.IsNullOrEmpty(strFileName))
            {
                MessageBox.Show(strError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // CreateText truncates, so each error replaces any text the file already held.
            StreamWriter tw = File.CreateText(strFileName);
            tw.Write(strError);
            tw.Close();
        }

        /// <summary>
        /// Fills the list for batch mode. Each call clears it first, so with several directory
        /// arguments only the last one's files remain.
        /// </summary>
        private void odczytaj_pliki_z_katalogu_deklaracje_MF(String strDir)
        {
            //przygotuj sciezke
            String strDataPath;

            if (!strDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                strDataPath = strDir + Path.DirectorySeparatorChar;
            } else {
                strDataPath = strDir;
            }
            // Example: "C:\dane" becomes "C:\dane\" and errors go to "C:\dane\ePodpis.err". The
            // old file is deleted so it cannot be mistaken for an error from this run.
            m_str_errFile = strDataPath + "ePodpis.err";
            if (File.Exists(m_str_errFile))
            {
                File.Delete(m_str_errFile);
            }
            // tworzenie listy plikow
            DirectoryInfo dirInfo = new DirectoryInfo(strDataPath);
            // Only the top folder is searched, so .xml files in subfolders are not signed.
            FileInfo[] infoTab = dirInfo.GetFiles("*.xml", SearchOption.TopDirectoryOnly);

            listBox_pliki.Items.Clear();
            foreach (FileInfo info in infoTab)
            {
                listBox_pliki.Items.Add(strDataPath + info.Name);
            }
        }

        private void podpisz_pliki_z_listy_deklaracje_MF()
        {
            // Every early exit before the loop reports through m_str_errFile. Errors for a single
            // file go to that file's own .err and the loop moves on.
            if (listBox_pliki.Items.Count <= 0)
            {
                pokaz_error(m_str_errFile, "006. Nie znaleziono plikow do podpisu");
                return;
            }
            String strErr;
            
            //objects needed for exec
            X509Store store = new X509Store(StoreName.My);
            // StoreName.My with no location opens the current user's personal store.
            store.Open(OpenFlags.ReadOnly);
            if (store.Certificates.Count <= 0)
            {
                pokaz_error(m_str_errFile, "007. Brak certyfikatów zainstalowanych w systemie");
                store.Close();
                return;
            }
            // Single selection means the collection holds at most one certificate. It is empty
            // when the user closes the dialog without choosing.
            X509Certificate2Collection coll = X509Certificate2UI.SelectFromCollection(store.Certificates,"Certyfikat", "Wybierz certyfikat, którym chcesz podpisać pliki",X509SelectionFlag.SingleSelection);
            if (coll.Count <= 0)
            {
                store.Close();
                pokaz_error(m_str_errFile, "008. Nie wybrano certyfikatu");
                return;
            }
            X509Certificate2 cert = coll[0];
            // Only the thumbprint is passed to the signer, which looks up the certificate from it.
            String strCertSHA1 = cert.Thumbprint;
            store.Close();

            EC2Xades.EC2Xades myObj;
            myObj = new EC2Xades.EC2Xades();

            //jezeli wystapil blad  
            if (myObj.GetErrorCode() < 0)
            {
                // The error code is checked right after construction, because a failure here stops
                // the whole run before any file is processed.
                strErr = myObj.GetErrorDescription();
                pokaz_error(m_str_errFile, "009. "+strErr);
                return;
            }

            // One signer object and certificate serve every file in the loop.
            myObj.SetCertificateSHA1(strCertSHA1);
            
            //tworzenie sciezki file URI
            for (int i = 0; i < listBox_pliki.Items.Count; i++)
            {
                String strFilePath = listBox_pliki.Items[i].ToString();
                String strSigFilePath = strFilePath + ".xades";
                String strSigFilePathErr = strFilePath + ".err";

                String strFileUri = "file:///" + strFilePath;

                //ustawia obiekt do podpisania
                myObj.SetObjectToSign(0, 0, strFileUri, "Dokument-0");
                //obsluga bledu
                if (myObj.GetErrorCode() < 0)
                {
                    strErr = myObj.GetErrorDescription();
                    pokaz_error(strSigFilePathErr, "001. "+strErr);
                    continue;
                }
                //podpisuje dokument
                if (myObj.Sign(0) == false)
                {
                    // Sign reports failure through its return value. The error code is still
                    // checked afterwards under a separate prefix.
                    strErr = myObj.GetErrorDescription();
                    pokaz_error(strSigFilePathErr, "004. " + strErr);
                    continue;
                }
                if (myObj.GetErrorCode() < 0)
                {
                    strErr = myObj.GetErrorDescription();
                    pokaz_error(strSigFilePathErr, "002. " + strErr);
                    continue;
                }

                //pobiera podpis w base64
                String strSigBase64 = myObj.GetBase64Signed();
                //obsluga bledu
                if (myObj.GetErrorCode() < 0)
                {
                    strErr = myObj.GetErrorDescription();
                    pokaz_error(strSigFilePathErr, "003. "+strErr);
                    continue;
                }
                else
                {
                    // The signer returns the signed document base64-encoded. It is decoded as
                    // UTF-8 and written as text.
                    byte[] arBytes = Convert.FromBase64String(strSigBase64);
                    String strXML = System.Text.Encoding.UTF8.GetString(arBytes);

                    // zapisuje wynik
                    StreamWriter tw = File.CreateText(strSigFilePath);
                    tw.Write(strXML);
                    tw.Close();
                    // A successful signing removes any .err left from an earlier failed attempt on
                    // the same file.
                    if (File.Exists(strSigFilePathErr))
                    {
                        File.Delete(strSigFilePathErr);
                    }
                }
            }
            return;
       }

        private void button_get_file_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Title = "Wybierz plik do podpisu";
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.CheckPathExists = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                if (File.Exists(openFileDialog1.FileName))
                {
                    listBox_pliki.Items.Add(openFileDialog1.FileName);
                    // Adding a file through the dialog is the only way the sign button gets
                    // enabled. Batch mode calls the signing method directly from the timer.
                    button_sign.Enabled = true;
                }
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button_clear_Click(object sender, EventArgs e)
        {
            listBox_pliki.Items.Clear();
            // With the list empty there is nothing to sign, so the button is disabled again.
            button_sign.Enabled = false;
        }

        private void button_sign_Click(object sender, EventArgs e)
        {
            podpisz_pliki_z_listy_deklaracje_MF();
        }

        private void label_about_Click(object sender, EventArgs e)
        {
            String strMailTo;
            strMailTo = "mailto:kontakt@podpis.example?subject=Podpis elektroniczny - zapytanie";

            Process proc = new Process();
            proc.StartInfo.FileName = strMailTo;
            proc.StartInfo.UseShellExecute = true;
            proc.Start();
        }

        private void Form_Main_Load(object sender, EventArgs e)
        {
            //Ladowanie potrzebnych bibliotek dll z zasobow aplikacji do systemowego katalogu temp!
            // Sciezka dostepu do systemowego katalogu temp
            String sDllPATH = Path.GetTempPath();

            // sprawdza czy biblioteka o tej samej zawartosci juz istnieje pod podana sciezka. Jezeli nie zapisuje ja na dysk.
            String sTemlFile = sDllPATH + "ec2core.dll";
            // The same fixed file names in the temp folder are reused on every run.
            zapisz_biblioteke(sTemlFile, Properties.Resources.ec2core);

            sTemlFile = sDllPATH + "ec2xades.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.ec2xades);

            sTemlFile = sDllPATH + "ec2xml.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.ec2xml);

            sTemlFile = sDllPATH + "ec2xmldsig.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.ec2xmldsig);

            sTemlFile = sDllPATH + "msvcp71.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.msvcp71);

            sTemlFile = sDllPATH + "msvcr71.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.msvcr71);

            sTemlFile = sDllPATH + "xalan-C_1_10.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.xalan_C_1_10);

            sTemlFile = sDllPATH + "XalanMessages_1_10.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.XalanMessages_1_10);

            sTemlFile = sDllPATH + "xerces-c_2_7.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.xerces_c_2_7);

            sTemlFile = sDllPATH + "xsec_1_3_1.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.xsec_1_3_1);

            sTemlFile = sDllPATH + "xWrapper.dll";
            zapisz_biblioteke(sTemlFile, Properties.Resources.xWrapper);

            // Potrzebne bo biblioteki szukaja tego katalogu w zmiennej sciezki PATH.
            m_str_sysPATH = Environment.GetEnvironmentVariable("PATH");
            // Placing the temp folder first means the libraries written there are found before any
            // other copies on PATH.
            String strPath = sDllPATH + ";" + m_str_sysPATH;
            Environment.SetEnvironmentVariable("PATH", strPath);
            
            // sprawdzenie czy jako parametr przekazano istniejcy katalog. Jezeli tak, to dodaje wszystkie pliki z podanej sciezki do listy plikow.
            String[] args = Environment.GetCommandLineArgs();
            // The first element of GetCommandLineArgs is the program path. It is a file, so
            // Directory.Exists rejects it.
            foreach(String a in args)
            {
                if (Directory.Exists(a))
                {
                    this.Text  = "ePodpis1234567890";
                    // Puts the window beyond the left edge of the screen so the batch run is not
                    // visible.
                    this.Left = -this.Size.Width - 10;

                    odczytaj_pliki_z_katalogu_deklaracje_MF(a);
                    // Signing waits for the timer's first tick, after Load has returned, instead
                    // of running inside the Load handler.
                    timer1.Enabled = true;
                }
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disabled first so the tick fires only once.
            timer1.Enabled = false;

            podpisz_pliki_z_listy_deklaracje_MF();

            Application.Exit();
        }

        private void Form_Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Puts back the PATH saved in Form_Main_Load.
            Environment.SetEnvironmentVariable("PATH", m_str_sysPATH);
        }
    }
}
