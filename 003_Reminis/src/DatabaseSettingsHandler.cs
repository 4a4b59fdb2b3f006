/*
 * Reads and changes the SQLite picture store behind the settings window: games in Hra, themes in
 * Tema, and each theme's images in Obrazek. Every method opens its own connection from the shared
 * connection string and disposes it on leaving, so the methods keep no state between calls. Games
 * and themes are found by name, through subqueries or a lookup query, never by ids passed in.
 * Deletion runs in a transaction and then refreshes a combo box; adding writes the theme row first
 * and then its images.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Data.SQLite;

public static class DatabaseSettingsHandler
{
    /// <summary>
    /// Relative file name, so obrazky.db is looked up in the process working directory; Version=3
    /// selects the SQLite 3 format.
    /// </summary>
    private static string connectionString = "Data Source=obrazky.db;Version=3;";

    public static List<string> GetAllGames()
    {
        List<string> GamesList = new List<string>();

        using (SQLiteConnection conn = new SQLiteConnection(connectionString))
        {
            conn.Open();

            // DISTINCT collapses games stored under the same name into one entry, so each name
            // appears once in the list.
            string query = "SELECT DISTINCT NazevHry FROM Hra;";

            using SQLiteCommand cmd = new SQLiteCommand(query, conn);
            using SQLiteDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                GamesList.Add(reader["NazevHry"].ToString());
            }
        }

        return GamesList;
    }

    public static List<string> GetSubfoldersForGame(string selectedGame)
    {
        List<string> ThemesList = new List<string>();

        using (SQLiteConnection conn = new SQLiteConnection(connectionString))
        {
            conn.Open();

            // The inner SELECT maps the game name to its IdHry; if no game has that name it yields
            // NULL, nothing matches, and the list comes back empty.
            string query = @"
                SELECT NazevTematu 
                FROM Tema 
                WHERE IdHry = (SELECT IdHry FROM Hra WHERE NazevHry = @selectedGame);";

            using SQLiteCommand cmd = new SQLiteCommand(query, conn);
            cmd.Parameters.AddWithValue("@selectedGame", selectedGame);

            using SQLiteDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                ThemesList.Add(reader["NazevTematu"].ToString());
            }
        }

        return ThemesList;
    }

    public static void DeleteImagesBySubfolder(string selectedGame, string selectedSubfolder, ComboBox subfolderComboBox)
    {
        using (SQLiteConnection conn = new SQLiteConnection(connectionString))
        {
            conn.Open();

            // Both deletes share this transaction, so a failure in either leaves the theme and its
            // images as they were.
            SQLiteTransaction transaction = conn.BeginTransaction();

            try
            {
                // Smazání obrázků spojených s daným tématem
                string deleteImagesQuery = @"
                    DELETE FROM Obrazek 
                    WHERE IdTema IN 
                    (SELECT IdTema FROM Tema 
                    WHERE NazevTematu = @selectedSubfolder 
                    AND IdHry = (SELECT IdHry FROM Hra WHERE NazevHry = @selectedGame));";

                // Images go first because they are found through their theme's IdTema; removing
                // the Tema row first would leave them unreachable by this query.
                SQLiteCommand deleteImagesCmd = new SQLiteCommand(deleteImagesQuery, conn);
                deleteImagesCmd.Parameters.AddWithValue("@selectedGame", selectedGame);
                deleteImagesCmd.Parameters.AddWithValue("@selectedSubfolder", selectedSubfolder);

                deleteImagesCmd.ExecuteNonQuery();

                // Smazání tématu
                string deleteThemeQuery = @"
                    DELETE FROM Tema 
                    WHERE NazevTematu = @selectedSubfolder 
                    AND IdHry = (SELECT IdHry FROM Hra WHERE NazevHry = @selectedGame);";

                SQLiteCommand deleteThemeCmd = new SQLiteCommand(deleteThemeQuery, conn);
                deleteThemeCmd.Parameters.AddWithValue("@selectedGame", selectedGame);
                deleteThemeCmd.Parameters.AddWithValue("@selectedSubfolder", selectedSubfolder);

                deleteThemeCmd.ExecuteNonQuery();

                transaction.Commit();

                // The combo box is refilled only after the commit, so it lists the themes that
                // remain, with the first one selected.
                List<string> updatedSubfolders = GetSubfoldersForGame(selectedGame);
                subfolderComboBox.ItemsSource = updatedSubfolders;
                subfolderComboBox.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // The rollback undoes any delete already run, and the original message is wrapped
                // into a new exception for the caller.
                transaction.Rollback();
                throw new Exception("Failed to delete images and theme: " + ex.Message);
            }
        }
    }

    public static void AddNewTheme(string gameType, string themeName, List<string> imageNames, List<byte[]> imageBytes)
    {
        // Otevření připojení k databázi
        using (SQLiteConnection conn = new SQLiteConnection(connectionString))
        {
            conn.Open();

            // Získání ID hry podle typu hry
            string queryGetGameId = "SELECT IdHry FROM Hra WHERE NazevHry = @gameType;";
            SQLiteCommand cmdGetGameId = new SQLiteCommand(queryGetGameId, conn);
            cmdGetGameId.Parameters.AddWithValue("@gameType", gameType);

            int gameId = Convert.ToInt32(cmdGetGameId.ExecuteScalar());

            // Vložení nového tématu do tabulky Tema
            string queryInsertTheme = "INSERT INTO Tema (IdHry, NazevTematu) VALUES (@gameId, @themeName);";
            SQLiteCommand cmdInsertTheme = new SQLiteCommand(queryInsertTheme, conn);
            cmdInsertTheme.Parameters.AddWithValue("@gameId", gameId);
            cmdInsertTheme.Parameters.AddWithValue("@themeName", themeName);

            cmdInsertTheme.ExecuteNonQuery();

            // Získání IdTema pro nově vložené téma
            string queryGetThemeId = "SELECT last_insert_rowid();";
            SQLiteCommand cmdGetThemeId = new SQLiteCommand(queryGetThemeId, conn);
            // last_insert_rowid() returns the rowid of the most recent insert on this same
            // connection, which is why it runs right after the Tema insert and before any image
            // insert; its value is used as the new theme's IdTema.
            int themeId = Convert.ToInt32(cmdGetThemeId.ExecuteScalar());

            // Vložení obrázků do tabulky Obrazek
            string queryInsertImage = "INSERT INTO Obrazek (IdTema, NazevObrazku, DataObrazku) VALUES (@themeId, @imageName, @imageData);";
            SQLiteCommand cmdInsertImage = new SQLiteCommand(queryInsertImage, conn);

            cmdInsertImage.Parameters.AddWithValue("@themeId", themeId);

            // The loop is driven by imageBytes.Count and indexes imageNames with the same i, so
            // imageNames must hold at least as many entries, in the same order.
            for (int i = 0; i < imageBytes.Count; i++)
            {
                // For example a name 'cat.png' is stored as 'cat'.
                string imageName = Path.GetFileNameWithoutExtension(imageNames[i]); // Získání názvu obrázku bez přípony
                byte[] imageData = imageBytes[i];

                // Clearing and re-adding all three parameters on each pass lets one command object
                // be reused for every image.
                cmdInsertImage.Parameters.Clear();
                cmdInsertImage.Parameters.AddWithValue("@themeId", themeId);
                cmdInsertImage.Parameters.AddWithValue("@imageName", imageName);
                cmdInsertImage.Parameters.AddWithValue("@imageData", imageData);

                cmdInsertImage.ExecuteNonQuery();
            }
        }
    }
}
