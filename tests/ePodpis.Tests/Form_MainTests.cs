/*
 * Tests the ePodpis signing program end to end on a Linux desktop under Mono. A one-time setup
 * makes a throwaway certificate with openssl and imports it, with its private key, into the "My"
 * store through certmgr under a temporary XDG_CONFIG_HOME. Directory-mode tests run ePodpis.exe as
 * a child process on a prepared folder and check the .xades and .err files it leaves, while window
 * tests drive Form_Main in process by clicking private buttons reached through reflection.
 * Blocking dialogs are answered by a background xdotool script, so Odpowiedz must be called before
 * the launch or click that opens the dialog.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Windows.Forms;
using System.Xml;
using NUnit.Framework;

namespace ePodpis.Tests
{
    [TestFixture]
    public class Form_MainTests
    {
        /// <summary>
        /// Per-fixture temp directory: tools run inside it, test folders are made in it, and
        /// teardown deletes it recursively.
        /// </summary>
        private String m_str_dir;
        /// <summary>
        /// Public part only, loaded from DER, used to verify the signatures the program produces.
        /// </summary>
        private X509Certificate2 m_cert;

        // Magazyn "My" testu, jak go zaklada uzytkownik: certyfikat z openssl, dodany i z kluczem przez certmgr.
        [TestFixtureSetUp]
        public void Przygotuj_magazyn()
        {
            m_str_dir = Path.Combine(Path.GetTempPath(), "ePodpis.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_str_dir);
            // Child processes inherit this variable, so the certmgr imports below and the later
            // mono runs share the store under this temp directory.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_str_dir, "config"));
            Uruchom("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 30 -subj /CN=ePodpis.Tests");
            Uruchom("openssl", "x509 -in cert.pem -outform DER -out cert.cer");
            Uruchom("openssl", "pkcs12 -export -in cert.pem -inkey key.pem -out cert.pfx -passout pass:PASS -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            Uruchom("certmgr", "-add -c My cert.cer");
            // The -p password must match the -passout given when the PFX was exported above.
            Uruchom("certmgr", "-importKey -c -p PASS My cert.pfx");
            m_cert = new X509Certificate2(Path.Combine(m_str_dir, "cert.cer"));
        }

        [TestFixtureTearDown]
        public void Usun_katalog()
        {
            Directory.Delete(m_str_dir, true);
        }

        /// <summary>
        /// Fails the test if the tool runs longer than 60 s (it is killed first) or exits non-zero;
        /// strConfig, when given, overrides XDG_CONFIG_HOME for this child only, which lets a run
        /// use a different store.
        /// </summary>
        private void Uruchom(String strExe, String strArgs, String strConfig = null)
        {
            ProcessStartInfo psi = new ProcessStartInfo(strExe, strArgs);
            psi.UseShellExecute = false;
            psi.WorkingDirectory = m_str_dir;
            if (strConfig != null)
            {
                psi.EnvironmentVariables["XDG_CONFIG_HOME"] = strConfig;
            }
            Process proc = Process.Start(psi);
            if (!proc.WaitForExit(60000))
            {
                proc.Kill();
                Assert.Fail(strExe + " " + strArgs + ": nie zakonczyl sie sam");
            }
            Assert.AreEqual(0, proc.ExitCode, strExe + " " + strArgs);
        }

        // Odpowiada na okno o tytule strOkno jak uzytkownik, klawiatura, gdy okno jest juz gotowe; w wyborze
        // certyfikatu Return to OK, Escape to Anuluj. xdotool search konczy sie bledem, gdy w trakcie szukania
        // znika inne okno: wtedy szuka jeszcze raz.
        private static void Odpowiedz(String strOkno, String strKlawisze)
        {
            // Process.Start returns at once, so the answer runs alongside the test: the until loop
            // retries whenever the xdotool search fails, timeout caps the whole wait at 60 s, and
            // the half-second pause comes before focusing and sending strKlawisze as raw xdotool
            // arguments. The title is an anchored regex, so strOkno must match the whole title.
            Process.Start("timeout", "60 sh -c 'exec 2>/dev/null; until w=$(xdotool search --sync --onlyvisible --limit 1 --name \"^"
                + strOkno + "$\"); do sleep 0.1; done; sleep 0.5; xdotool windowfocus $w " + strKlawisze + "'");
        }

        private static T Pole<T>(Form_Main form, String strNazwa)
        {
            // GetField gives null for an unknown name, which ends in a NullReferenceException
            // here; a field of another type fails the cast.
            return (T)typeof(Form_Main).GetField(strNazwa, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static Form_Main Okno()
        {
            Form_Main form = new Form_Main();
            form.Show();
            return form;
        }

        private static void Dodaj_plik(Form_Main form, String strPlik)
        {
            // The click opens a modal file dialog and returns only once it closes, so the typed
            // path and Return must already be scheduled.
            Odpowiedz("Wybierz plik do podpisu", "type --args 1 \"" + strPlik + "\" sleep 0.5 key Return");
            Pole<Button>(form, "button_get_file").PerformClick();
        }

        // Tekst okna komunikatu (pole msgbox_text w Mono), ktore pokazuje akcja; zamyka je.
        private static String Komunikat(Action akcja)
        {
            String strTekst = null;
            // A WinForms Timer ticks through the message loop, so it keeps firing while akcja is
            // blocked in a modal message box; each tick copies the text of every Mono
            // MessageBoxForm it finds. The result is null if no box appears, and the last one
            // found if several do.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        strTekst = (String)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        // The close is posted rather than done at once, so Application.OpenForms
                        // is not changed while the foreach is still walking it.
                        f.BeginInvoke(new Action(f.Close));
                    }
                }
            };
            timer.Start();
            akcja();
            timer.Dispose();
            return strTekst;
        }

        private String Katalog(String strNazwa, params String[] pliki)
        {
            String strKat = Path.Combine(m_str_dir, strNazwa);
            Directory.CreateDirectory(strKat);
            foreach (String p in pliki)
            {
                // Each file holds non-ASCII Polish letters, so signing is checked on text whose
                // UTF-8 bytes differ from its characters. An existing folder is reused, because
                // CreateDirectory does not fail on one.
                File.WriteAllText(Path.Combine(strKat, p), "<plik>" + p + " zażółć</plik>");
            }
            return strKat;
        }

        private void Podpisz_katalog(String strKat, String strConfig = null)
        {
            // The run must exit with 0 even in the 006, 007 and 008 tests, so those errors are
            // seen only through the .err files.
            Uruchom("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ePodpis.exe") + "\" \"" + strKat + "\"", strConfig);
        }

        private void Sprawdz_podpis(String strPlik)
        {
            XmlDocument doc = new XmlDocument();
            // Whitespace is kept so the loaded XML has the same bytes the signature digests were
            // computed over.
            doc.PreserveWhitespace = true;
            doc.Load(strPlik + ".xades");
            SignedXml sig = new SignedXml(doc);
            sig.LoadXml(doc.DocumentElement);
            // With verifySignatureOnly set to true, only the signature value is checked against
            // the public key, and the chain of the self-signed certificate is not validated.
            Assert.IsTrue(sig.CheckSignature(m_cert, true), strPlik);
            // The element with Id "Dokument-0" carries the signed file in base64 and must decode
            // to the original bytes.
            XmlNode obj = doc.SelectSingleNode("//*[@Id='Dokument-0']");
            CollectionAssert.AreEqual(File.ReadAllBytes(strPlik), Convert.FromBase64String(obj.InnerText));
        }

        /// <summary>
        /// NoInlining keeps the temporary EC2Xades in a frame of its own, so no reference to it
        /// stays in the test method and the garbage collector can finalize it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Otworz_i_zamknij()
        {
            new EC2Xades.EC2Xades().Close();
        }

        [Test]
        public void EC2Xades_po_Close_finalizator_nie_zamyka_uchwytu_innej_instancji()
        {
            // The first instance is closed and unreachable; the collection finalizes it while the
            // second one is open, and the second must still be open afterwards.
            Otworz_i_zamknij();
            EC2Xades.EC2Xades obj = new EC2Xades.EC2Xades();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.IsTrue(obj.IsOpen());
            obj.Close();
        }

        [Test]
        public void Start_zapisuje_biblioteki_do_temp_i_oddaje_PATH_po_zamknieciu()
        {
            String[] biblioteki = { "ec2core.dll", "ec2xades.dll", "ec2xml.dll", "ec2xmldsig.dll", "msvcp71.dll", "msvcr71.dll",
                "xalan-C_1_10.dll", "XalanMessages_1_10.dll", "xerces-c_2_7.dll", "xsec_1_3_1.dll", "xWrapper.dll" };
            String strTemp = Path.GetTempPath();
            String strPath = Environment.GetEnvironmentVariable("PATH");
            foreach (String b in biblioteki)
            {
                // File.Delete does not throw for a missing file, and clearing old copies first
                // proves that showing the form writes them.
                File.Delete(strTemp + b);
            }

            Form_Main form = new Form_Main();
            form.Show();
            foreach (String b in biblioteki)
            {
                Assert.IsTrue(File.Exists(strTemp + b), b);
            }
            // GetTempPath ends with a separator, so the expected PATH is that directory, then ";",
            // then the old PATH.
            StringAssert.StartsWith(strTemp + ";" + strPath, Environment.GetEnvironmentVariable("PATH"));

            form.Close();
            Assert.AreEqual(strPath, Environment.GetEnvironmentVariable("PATH"));
        }

        [Test]
        public void Katalog_podpisuje_kazdy_plik_xml_i_konczy_sie_sam()
        {
            // Only the .xml files are signed. The leftover ePodpis.err must be gone after a
            // successful run, and c.txt gets no .xades.
            String strKat = Katalog("katalog", "a.xml", "b.xml", "c.txt", "ePodpis.err");
            // A single certificate prompt serves the whole folder.
            Odpowiedz("Certyfikat", "key Return");
            Podpisz_katalog(strKat);
            Sprawdz_podpis(Path.Combine(strKat, "a.xml"));
            Sprawdz_podpis(Path.Combine(strKat, "b.xml"));
            Assert.IsFalse(File.Exists(Path.Combine(strKat, "c.txt.xades")));
            Assert.IsFalse(File.Exists(Path.Combine(strKat, "ePodpis.err")));
        }

        // Bledy, ktore Form_Main sprawdza w trybie katalogu.
        [Test]
        public void Katalog_plik_xml_nie_do_odczytu_daje_004()
        {
            String strKat = Katalog("nieczytelny");
            // A dangling symlink: zly.xml is found as an .xml file but cannot be read, so the
            // program writes its own zly.xml.err.
            Uruchom("ln", "-s brak.txt \"" + Path.Combine(strKat, "zly.xml") + "\"");
            Odpowiedz("Certyfikat", "key Return");
            Podpisz_katalog(strKat);
            StringAssert.StartsWith("004.", File.ReadAllText(Path.Combine(strKat, "zly.xml.err")));
        }

        [Test]
        public void Katalog_pusty_daje_006()
        {
            String strKat = Katalog("pusty");
            // No prompt is answered, because an empty folder must end with 006 before any
            // certificate choice; a prompt would block the run until Uruchom's 60 s limit.
            Podpisz_katalog(strKat);
            StringAssert.StartsWith("006.", File.ReadAllText(Path.Combine(strKat, "ePodpis.err")));
        }

        [Test]
        public void Katalog_przy_pustym_magazynie_daje_007()
        {
            String strKat = Katalog("bez_certyfikatu", "a.xml");
            // A fresh empty folder given as XDG_CONFIG_HOME makes the child's store empty.
            Podpisz_katalog(strKat, Katalog("pusty_magazyn"));
            StringAssert.StartsWith("007.", File.ReadAllText(Path.Combine(strKat, "ePodpis.err")));
        }

        [Test]
        public void Katalog_Anuluj_w_wyborze_certyfikatu_daje_008()
        {
            String strKat = Katalog("anuluj", "a.xml");
            Odpowiedz("Certyfikat", "key Escape");
            Podpisz_katalog(strKat);
            StringAssert.StartsWith("008.", File.ReadAllText(Path.Combine(strKat, "ePodpis.err")));
            Assert.IsFalse(File.Exists(Path.Combine(strKat, "a.xml.xades")));
        }

        [Test]
        public void Okno_Dodaj_plik_dodaje_go_do_listy_i_wlacza_Podpisz()
        {
            String strPlik = Path.Combine(Katalog("dodaj", "a.xml"), "a.xml");
            Form_Main form = Okno();
            Dodaj_plik(form, strPlik);
            // The list holds the full path strings that were typed.
            CollectionAssert.AreEqual(new[] { strPlik }, Pole<ListBox>(form, "listBox_pliki").Items);
            Assert.IsTrue(Pole<Button>(form, "button_sign").Enabled);
            form.Close();
        }

        [Test]
        public void Okno_Wyczysc_liste_oproznia_ja_i_wylacza_Podpisz()
        {
            Form_Main form = Okno();
            Dodaj_plik(form, Path.Combine(Katalog("wyczysc", "a.xml"), "a.xml"));
            Pole<Button>(form, "button_clear").PerformClick();
            Assert.AreEqual(0, Pole<ListBox>(form, "listBox_pliki").Items.Count);
            Assert.IsFalse(Pole<Button>(form, "button_sign").Enabled);
            form.Close();
        }

        [Test]
        public void Okno_Podpisz_podpisuje_kazdy_plik_z_listy()
        {
            String strKat = Katalog("okno", "a.xml", "b.xml");
            Form_Main form = Okno();
            Dodaj_plik(form, Path.Combine(strKat, "a.xml"));
            Dodaj_plik(form, Path.Combine(strKat, "b.xml"));
            Odpowiedz("Certyfikat", "key Return");
            Pole<Button>(form, "button_sign").PerformClick();
            Sprawdz_podpis(Path.Combine(strKat, "a.xml"));
            Sprawdz_podpis(Path.Combine(strKat, "b.xml"));
            form.Close();
        }

        [Test]
        public void Okno_Anuluj_w_wyborze_certyfikatu_pokazuje_008()
        {
            String strKat = Katalog("okno_anuluj", "a.xml");
            Form_Main form = Okno();
            Dodaj_plik(form, Path.Combine(strKat, "a.xml"));
            Odpowiedz("Certyfikat", "key Escape");
            // In window mode the 008 error is shown in a message box, not written to a file, so
            // Komunikat captures and closes it; the folder must then hold only a.xml.
            StringAssert.StartsWith("008.", Komunikat(Pole<Button>(form, "button_sign").PerformClick));
            CollectionAssert.AreEqual(new[] { "a.xml" }, Directory.GetFiles(strKat).Select(Path.GetFileName));
            form.Close();
        }

        [Test]
        public void Okno_Anuluj_zamyka_okno()
        {
            Form_Main form = Okno();
            Pole<Button>(form, "button_cancel").PerformClick();
            // For a form opened with Show, closing it also disposes it.
            Assert.IsTrue(form.IsDisposed);
        }
    }
}
