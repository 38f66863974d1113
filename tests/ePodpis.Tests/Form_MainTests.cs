using System;
using System.IO;
using NUnit.Framework;

namespace ePodpis.Tests
{
    [TestFixture]
    public class Form_MainTests
    {
        [Test]
        public void Start_zapisuje_biblioteki_do_temp_i_oddaje_PATH_po_zamknieciu()
        {
            String[] biblioteki = { "ec2core.dll", "ec2xades.dll", "ec2xml.dll", "ec2xmldsig.dll", "msvcp71.dll", "msvcr71.dll",
                "xalan-C_1_10.dll", "XalanMessages_1_10.dll", "xerces-c_2_7.dll", "xsec_1_3_1.dll", "xWrapper.dll" };
            String strTemp = Path.GetTempPath();
            String strPath = Environment.GetEnvironmentVariable("PATH");
            foreach (String b in biblioteki)
            {
                File.Delete(strTemp + b);
            }

            Form_Main form = new Form_Main();
            form.Show();
            foreach (String b in biblioteki)
            {
                Assert.IsTrue(File.Exists(strTemp + b), b);
            }
            StringAssert.StartsWith(strTemp + ";" + strPath, Environment.GetEnvironmentVariable("PATH"));

            form.Close();
            Assert.AreEqual(strPath, Environment.GetEnvironmentVariable("PATH"));
        }
    }
}
