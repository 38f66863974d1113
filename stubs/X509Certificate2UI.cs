// Stand-in for the Windows certificate picker X509Certificate2UI, which throws NotImplementedException
// under Mono: a plain modal dialog listing the certificates. ePodpis.csproj compiles it only where
// $(OS) is not Windows_NT, so Windows keeps the framework's own.
using System.Drawing;
using System.Windows.Forms;

namespace System.Security.Cryptography.X509Certificates
{
    public static class X509Certificate2UI
    {
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            Form form = new Form();
            form.Text = title;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.ClientSize = new Size(500, 260);

            Label label = new Label();
            label.Text = message;
            label.SetBounds(12, 12, 476, 20);

            ListView list = new ListView();
            list.View = View.Details;
            list.FullRowSelect = true;
            list.HideSelection = false;
            list.MultiSelect = selectionFlag == X509SelectionFlag.MultiSelection;
            list.SetBounds(12, 36, 476, 180);
            // Only subject, issuer and expiry date are listed, and no certificate's details can be
            // opened, unlike the Windows dialog, which also shows columns such as intended
            // purposes and friendly name and can display the chosen certificate.
            list.Columns.Add("Wystawiony dla", 180);
            list.Columns.Add("Wystawiony przez", 180);
            list.Columns.Add("Ważny do", 110);
            foreach (X509Certificate2 cert in certificates)
            {
                ListViewItem item = list.Items.Add(cert.GetNameInfo(X509NameType.SimpleName, false));
                item.SubItems.Add(cert.GetNameInfo(X509NameType.SimpleName, true));
                item.SubItems.Add(cert.NotAfter.ToShortDateString());
                item.Tag = cert;
            }
            if (list.Items.Count > 0)
            {
                list.Items[0].Selected = true;
            }

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(332, 226, 75, 26);
            Button cancel = new Button();
            cancel.Text = "Anuluj";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(413, 226, 75, 26);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.Controls.AddRange(new Control[] { label, list, ok, cancel });

            X509Certificate2Collection selected = new X509Certificate2Collection();
            if (form.ShowDialog() == DialogResult.OK)
            {
                foreach (ListViewItem item in list.SelectedItems)
                {
                    selected.Add((X509Certificate2)item.Tag);
                }
            }
            form.Dispose();
            return selected;
        }
    }
}
