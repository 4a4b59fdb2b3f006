/*
 * Shows a help window. After the XAML loads, it sets the window icon from a relative path and
 * fills the text block with five bullet entries, each added through AppendText.
 */
using System;
using System.Windows;

namespace Reminis.View
{
    public partial class Napoveda : Window
    {
        public Napoveda()
        {
            InitializeComponent();
            Uri iconUri = new Uri("ikona.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            // Append text to the existing content
            AppendText("• Obecný\nVšechny obrázky by měly mít stejný poměr stran (tj. 1:1), aby se zabránilo deformaci.\n");
            AppendText("• Počet\nKaždý obrázek musí mít na konci svého názvu číslo, které reprezentuje počet předmětů.\n");
            AppendText("• Posloupnost\nKaždý obrázek musí mít na konci svého názvu číslo, které reprezentuje pořadí. (První - 1, Poslední - 5).\n");
            AppendText("• Přiřazování slov\nNázev obrázku se bude zobrazovat v políčku, do kterého se má obrázek přesunout, doporučuje se tedy vybrat vhodný název.\n");
            AppendText("• Tvary\nDoporučuje se vybrat vhodný název tématu z toho důvodu, že poté bude zobrazován v herním okně");
        }

        /// <summary>
        /// Adds a line break before the new text only when the block already holds text, so an
        /// empty block gets no leading break. Because the first four entries end in \n, each later
        /// entry is preceded by a blank line.
        /// </summary>
        private void AppendText(string newText)
        {
            if (!string.IsNullOrEmpty(textBlock.Text))
            {
                textBlock.Text += Environment.NewLine;
            }
            textBlock.Text += newText;
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Close the window when the close button is clicked
            this.Close();
        }

    }
}
