/*
 * Reads and changes the game database through short-lived SQLite connections, each opened inside a
 * method and closed when it returns. Each method that works with one game first turns its name
 * into an id with the same lookup query; ExecuteScalar yields null for an unknown name, which
 * Convert.ToInt32 turns into 0. Deleting a theme removes its image rows before the theme row.
 * Adding a theme inserts the theme row first, so that its new id can tag every image row inserted
 * after it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows.Controls;
using Reminis.Controller;

/// <summary>
/// Třída pro správu nastavení databáze, včetně načítání herních dat a práce s obrázky a složkami.
/// </summary>
public static class DatabaseSettingsHandler
{
    /// <summary>
    /// Získá seznam všech dostupných her z databáze.
    /// </summary>
    /// <returns>Seznam názvů her.</returns>
    public static List<string> GetAllGames()
    {
        var games = new List<string>();

        using var connection = new SQLiteConnection(Constants.GAME_DB_PATH);
        connection.Open();

        const string query = "SELECT game_name FROM game";
        using var command = new SQLiteCommand(query, connection);
        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            // The column is looked up by name, so the read does not depend on column order. Games
            // come back in whatever order SQLite returns them, because the query has no ORDER BY.
            games.Add(reader.GetString(reader.GetOrdinal("game_name")));
        }

        return games;
    }

    /// <summary>
    /// Získá všechny podsložky pro vybranou hru.
    /// </summary>
    /// <param name="selectedGame">Název vybrané hry.</param>
    /// <returns>Seznam názvů podsložek.</returns>
    public static List<string> GetSubfoldersForGame(string selectedGame)
    {
        using var connection = new SQLiteConnection(Constants.GAME_DB_PATH);
        connection.Open();

        const string gameQuery = "SELECT id FROM game WHERE game_name = @GameName";
        using var gameCommand = new SQLiteCommand(gameQuery, connection);
        gameCommand.Parameters.AddWithValue("@GameName", selectedGame);
        var gameId = Convert.ToInt32(gameCommand.ExecuteScalar());

        // The id found above is passed on as it is, including 0 when no game has the given name.
        return DatabaseLoadHandler.GetGameFolders(gameId);
    }

    /// <summary>
    /// Smaže obrázky ve vybrané podsložce.
    /// </summary>
    /// <param name="selectedGame">Název vybrané hry.</param>
    /// <param name="selectedSubfolder">Název vybrané podsložky.</param>
    /// <param name="subfolderComboBox">ComboBox pro podsložky.</param>
    public static void DeleteImagesBySubfolder(string selectedGame, string selectedSubfolder, ComboBox subfolderComboBox)
    {
        using var connection = new SQLiteConnection(Constants.GAME_DB_PATH);
        connection.Open();

        const string gameIdQuery = "SELECT id FROM game WHERE game_name = @GameName";
        using var gameCommand = new SQLiteCommand(gameIdQuery, connection);
        gameCommand.Parameters.AddWithValue("@GameName", selectedGame);
        var gameId = Convert.ToInt32(gameCommand.ExecuteScalar());

        const string folderIdQuery = "SELECT id FROM subfolder WHERE name = @FolderName AND game_id = @GameId";
        using var folderCommand = new SQLiteCommand(folderIdQuery, connection);
        folderCommand.Parameters.AddWithValue("@FolderName", selectedSubfolder);
        folderCommand.Parameters.AddWithValue("@GameId", gameId);
        // Matching on both the name and the game id keeps a theme with the same name under another
        // game from being chosen. If nothing matches, the id becomes 0, and the deletes below act
        // only on rows with that id.
        var subfolderId = Convert.ToInt32(folderCommand.ExecuteScalar());

        // Image rows are removed first, so no image is left pointing at a theme id that no longer
        // exists.
        const string deleteQuery = "DELETE FROM image WHERE subfolder_id = @SubfolderId";
        using var deleteCommand = new SQLiteCommand(deleteQuery, connection);
        deleteCommand.Parameters.AddWithValue("@SubfolderId", subfolderId);
        deleteCommand.ExecuteNonQuery();

        const string deleteSubfolderQuery = "DELETE FROM subfolder WHERE id = @SubfolderId";
        using var deleteSubfolderCommand = new SQLiteCommand(deleteSubfolderQuery, connection);
        deleteSubfolderCommand.Parameters.AddWithValue("@SubfolderId", subfolderId);
        deleteSubfolderCommand.ExecuteNonQuery();

        // Only the combo box receives this value. The parameter is a local copy, so the caller's
        // string is unchanged.
        selectedSubfolder = "None";
        subfolderComboBox.SelectedItem = selectedSubfolder;
    }

    /// <summary>
    /// Přidá nový motiv do databáze.
    /// </summary>
    /// <param name="gameType">Název hry.</param>
    /// <param name="themeName">Název motivu.</param>
    /// <param name="imageNames">Názvy obrázků.</param>
    /// <param name="imageBytes">Byte pole obrázků.</param>
    public static void AddNewTheme(string gameType, string themeName, List<string> imageNames, List<byte[]> imageBytes)
    {
        using var connection = new SQLiteConnection(Constants.GAME_DB_PATH);
        connection.Open();

        const string gameQuery = "SELECT id FROM game WHERE game_name = @GameName";
        using var gameCommand = new SQLiteCommand(gameQuery, connection);
        gameCommand.Parameters.AddWithValue("@GameName", gameType);
        var gameId = Convert.ToInt32(gameCommand.ExecuteScalar());

        // Both statements run in one command on the same connection. ExecuteScalar returns the
        // value from the SELECT, which is the rowid just given to the new theme row.
        const string subfolderQuery = "INSERT INTO subfolder (name, game_id) VALUES (@ThemeName, @GameId); SELECT last_insert_rowid();";
        using var subfolderCommand = new SQLiteCommand(subfolderQuery, connection);
        subfolderCommand.Parameters.AddWithValue("@ThemeName", themeName);
        subfolderCommand.Parameters.AddWithValue("@GameId", gameId);
        var subfolderId = Convert.ToInt32(subfolderCommand.ExecuteScalar());

        const string imageQuery = "INSERT INTO image (name, content, subfolder_id) VALUES (@ImageName, @ImageContent, @SubfolderId)";
        using var imageCommand = new SQLiteCommand(imageQuery, connection);

        // The command is built once with typed parameters. Their values are replaced on each pass,
        // while the theme id stays the same for all images.
        imageCommand.Parameters.Add("@ImageName", System.Data.DbType.String);
        imageCommand.Parameters.Add("@ImageContent", System.Data.DbType.Binary);
        imageCommand.Parameters.AddWithValue("@SubfolderId", subfolderId);

        // Both lists are read by the same index, so imageBytes must hold at least as many entries
        // as imageNames. For example, three names pair with entries 0 to 2 of imageBytes. An empty
        // name list leaves the new theme with no images.
        for (int i = 0; i < imageNames.Count; i++)
        {
            imageCommand.Parameters["@ImageName"].Value = imageNames[i];
            imageCommand.Parameters["@ImageContent"].Value = imageBytes[i];
            imageCommand.ExecuteNonQuery();
        }
    }
}
