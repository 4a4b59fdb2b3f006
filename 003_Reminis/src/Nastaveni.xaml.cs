/*
 * Settings window for managing picture themes through DatabaseSettingsHandler. One game list
 * (gameComboBox) drives the theme list used for removal, and a second copy of the same list
 * (gameTypeComboBox) picks the game a new theme is added to. Adding takes two steps:
 * SelectImages_Click stores the chosen PNG paths in selectedFiles, and AddImages_Click later reads
 * those files and writes them under the theme name. Removal asks for confirmation and lets the
 * handler refresh the theme list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Reminis.View;

namespace Reminis
{
    public partial class Nastaveni : Window
    {
        /// <summary>
        /// Paths from the last accepted file dialog; null until one is accepted, and kept even when
        /// the count is not 5, so AddImages_Click re-checks the length.
        /// </summary>
        private string[] selectedFiles;

        public Nastaveni()
        {
            InitializeComponent();
            Uri iconUri = new Uri("ikona.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            LoadGames();
            LoadGameTypes();
        }

        private void LoadGames()
        {
            List<string> games = DatabaseSettingsHandler.GetAllGames();
            gameComboBox.ItemsSource = games;
            gameComboBox.SelectedIndex = 0; // Vybere první hru v seznamu
        }

        private void LoadGameTypes()
        {
            // Filled from the same query as LoadGames, but as a separate list so the two combo
            // boxes select independently.
            List<string> gameTypes = DatabaseSettingsHandler.GetAllGames();
            gameTypeComboBox.ItemsSource = gameTypes;
            gameTypeComboBox.SelectedIndex = 0; // Vybere první typ hry v seznamu
        }

        private void GameComboBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // The pattern check skips the refresh when nothing is selected, for example while the
            // list is empty.
            if (gameComboBox.SelectedItem is string selectedGame)
            {
                List<string> subfolders = DatabaseSettingsHandler.GetSubfoldersForGame(selectedGame);
                subfolderComboBox.ItemsSource = subfolders;
                subfolderComboBox.SelectedIndex = 0; // Vybere první podsložku v seznamu
            }
        }

        private void SelectImages_Click(object sender, RoutedEventArgs e)
        {

            // Otevření dialogového okna pro výběr souborů
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "Soubory obrázků (*.png)|*.png";

            // ShowDialog returns true only when the user confirms; on cancel the earlier selection
            // stays in place.
            if (openFileDialog.ShowDialog() == true)
            {
                // Uložení vybraných souborů
                selectedFiles = openFileDialog.FileNames;

                // Kontrola, zda je vybráno přesně 5 souborů
                if (selectedFiles.Length != 5)
                {
                    MessageBox.Show("Vyberte přesně 5 souborů PNG.");
                }
            }
        }

        private void AddImages_Click(object sender, RoutedEventArgs e)
        {
            // The theme name is checked for whitespace before trimming, and exactly five files are
            // required; any miss shows the combined message at the bottom.
            if (gameTypeComboBox.SelectedItem is string selectedGameType &&
                !string.IsNullOrWhiteSpace(themeNameTextBox.Text) &&
                selectedFiles != null && selectedFiles.Length == 5)
            {
                string themeName = themeNameTextBox.Text.Trim();

                if (!string.IsNullOrWhiteSpace(themeName))
                {
                    List<byte[]> imageBytes = new List<byte[]>();
                    List<string> imageNames = new List<string>();

                    // Bytes and names are added in the same order, so index i of each list refers
                    // to the same file, as AddNewTheme expects.
                    foreach (var file in selectedFiles)
                    {
                        // Převod vybraných obrázků na bytové pole
                        byte[] bytes = File.ReadAllBytes(file);
                        imageBytes.Add(bytes);

                        // Získání pouze názvu souboru
                        string nextImageName = Path.GetFileName(file);
                        // The name keeps its extension here; AddNewTheme strips it before storing.
                        imageNames.Add(nextImageName);
                    }

                    // Voláme metodu pro vložení nového tématu do databáze
                    DatabaseSettingsHandler.AddNewTheme(selectedGameType, themeName, imageNames, imageBytes);
                    MessageBox.Show("Nové téma bylo úspěšně přidáno.");
                }
                else
                {
                    MessageBox.Show("Zadejte název motivu.");
                }
            }
            else
            {
                MessageBox.Show("Vyberte prosím typ hry, zadejte název motivu a ujistěte se, že jste vybrali přesně 5 souborů PNG.");
            }
        }


        private void RemoveImages_Click(object sender, RoutedEventArgs e)
        {
            // Ověření výběru hry a podsložky před provedením smazání
            if (gameComboBox.SelectedItem is string selectedGame && subfolderComboBox.SelectedItem is string selectedSubfolder)
            {
                MessageBoxResult result = MessageBox.Show($"Opravdu si přejete odebrat sadu obrázků '{selectedSubfolder}'?", "Potvrzení", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.Yes)
                {
                    // The combo box is passed in so the handler can reload the remaining themes
                    // after the delete.
                    DatabaseSettingsHandler.DeleteImagesBySubfolder(selectedGame, selectedSubfolder, subfolderComboBox);
                }
            }
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            // A new, non-modal help window is created on every click.
            Napoveda napovedaWindow = new Napoveda();

            // Zobrazení okna nápovědy
            napovedaWindow.Show();
        }
    }
}
