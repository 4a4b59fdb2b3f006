/*
 * Main menu window: each button opens one exercise window and closes the menu, while the settings
 * button opens settings and disables the menu until they close. Individual buttons construct their
 * window with false; the random start button constructs a randomly chosen one with true.
 */
using System;
using System.Windows;

namespace Reminis
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
           InitializeComponent();
           Uri iconUri = new Uri("ikona.png", UriKind.RelativeOrAbsolute);
           this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
        }

        private void Pridelovani_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Posloupnost posloupnost = new Posloupnost(false);
            posloupnost.Show();
            // The new window is shown before this one closes, so a window stays open across the
            // switch.
            this.Close(); // Zavření aktuálního okna
        }

        private void Tvary_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Tvary tvary = new Tvary(false);
            tvary.Show();
            this.Close(); // Zavření aktuálního okna
        }

        private void SpustitVse_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Random random = new Random();
            // Next(0, 4) returns 0 to 3, one value per case below, so each of the four windows has
            // an equal chance.
            int i = random.Next(0, 4);

            switch (i)
            {
                case 0:
                    Pocet pocet = new Pocet(true);
                    pocet.Show();
                    break;
                case 1:
                    Posloupnost posloupnost = new Posloupnost(true);
                    posloupnost.Show();
                    break;
                case 2:
                    PrirazovaniSlov slova = new PrirazovaniSlov(true);
                    slova.Show();
                    break;
                case 3:
                    Tvary tvary = new Tvary(true);
                    tvary.Show();
                    break;
                default:
                    break;
            }

            this.Close();

        }

        private void Prirazovani_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PrirazovaniSlov prirazovani = new PrirazovaniSlov(false);
            prirazovani.Show();
            this.Close(); // Zavření aktuálního okna
        }

        private void Pocet_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Pocet pocet = new Pocet(false);
            pocet.Show();
            this.Close(); // Zavření aktuálního okna
        }

        private void Nastaveni_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Nastaveni nastaveni = new Nastaveni();
            nastaveni.Closed += SettingsWindow_Closed;
            nastaveni.Show();
            // Show is non-modal, so the menu stays visible; disabling it blocks clicks until
            // SettingsWindow_Closed, subscribed above before Show, turns it back on.
            this.IsEnabled = false;

        }

        private void SettingsWindow_Closed(object? sender, EventArgs e)
        {
            this.IsEnabled = true;
        }
    }
}
