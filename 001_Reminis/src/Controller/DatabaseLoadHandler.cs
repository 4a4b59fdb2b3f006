using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Reminis.Controller;

/// <summary>
/// Třída pro správu načítání motivu herních prostředků z databáze
/// </summary>
public static class DatabaseLoadHandler
{
    /// <summary>
    /// Získá ID hry podle jejího názvu.
    /// </summary>
    /// <param name="gameName">Název hry.</param>
    /// <returns>ID odpovídající hře, nebo 0, pokud hra neexistuje.</returns>
    public static int GetGameId(string gameName)
    {
        const string query = "SELECT id FROM game WHERE game_name = @GameName";

        using var connection = new SQLiteConnection(Constants.GAME_DB_PATH);
        connection.Open();

        using var command = new SQLiteCommand(query, connection);
        command.Parameters.AddWithValue("@GameName", gameName);

        // ExecuteScalar returns null when no row matches, and Convert.ToInt32(null) returns 0,
        // which gives the "0 when the game does not exist" result.
        return Convert.ToInt32(command.ExecuteScalar());
    }

    /// <summary>
    /// Získá náhodný název motivu a jeho ID (podsložku).
    /// </summary>
    /// <param name="gameId">ID hry.</param>
    /// <param name="excludedThemeName">Název motivu, který má být vyloučen.</param>
    /// <returns>Tuple obsahující ID motivu a jeho název.</returns>
    public static (int subfolderId, string subfolderName) GetRandomSubfolder(int gameId, string excludedThemeName = null)
    {
        // ORDER BY RANDOM() LIMIT 1 picks one row uniformly from the matching themes. Excluding
        // the previous theme stops the same theme from being drawn twice in a row.
        const string query = "SELECT id, name FROM subfolder WHERE game_id = @GameId AND name != @ExcludedThemeName ORDER BY RANDOM() LIMIT 1";

        using var connection = new SQLiteConnection(Constants.GAME_DB_PATH);
        connection.Open();

        using var command = new SQLiteCommand(query, connection);
        command.Parameters.AddWithValue("@GameId", gameId);
        // In SQL, a comparison with NULL is never true, so passing null through would filter out
        // every row. The null is therefore replaced before binding.
        command.Parameters.AddWithValue("@ExcludedThemeName", excludedThemeName ?? string.Empty);

        using var reader = command.ExecuteReader();
        if (reader.Read())
        {
            int subfolderId = Convert.ToInt32(reader["id"]);
            string subfolderName = reader["name"].ToString();
            return (subfolderId, subfolderName);
        }

        // (-1, null) means no theme is left, for example when the game has only the excluded
        // theme. Callers must check for it before calling GetImages.
        return (-1, null);
    }

    /// <summary>
    /// Získá všechny obrázky dostupné v dané složce (motivu) podle jejího ID.
    /// </summary>
    /// <param name="subfolderId">ID podsložky.</param>
    /// <returns>Seznam obrázků ve formátu tuple (název, obsah).</returns>
    public static List<(string name, byte[] content)> GetImages(int subfolderId)
    {
        const string query = "SELECT name, content FROM image WHERE subfolder_id = @SubfolderId";

        using var connection = new SQLiteConnection(Constants.GAME_DB_PATH);
        connection.Open();

        using var command = new SQLiteCommand(query, connection);
        command.Parameters.AddWithValue("@SubfolderId", subfolderId);

        var images = new List<(string, byte[])>();

        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            string name = reader["name"].ToString();
            // The cast assumes content holds a BLOB; a NULL content would come back as DBNull and
            // the cast would throw.
            byte[] content = (byte[])reader["content"];
            images.Add((name, content));
        }

        return images;
    }
    
    /// <summary>
    /// Získá náhodné obrázky z jiných složek, kromě zadané složky.
    /// </summary>
    /// <param name="gameId">ID hry.</param>
    /// <param name="count">Počet vybraných obrázků.</param>
    /// <param name="excludedSubfolderId">ID složky s obrázky, která má být vyloučena.</param>
    /// <returns>Seznam náhodně vybraných obrázků ve formátu tuple (název, obsah).</returns>
    public static List<(string name, byte[] content)> GetRandomImages(int gameId, int count, int excludedSubfolderId)
    {
        // The subquery limits the draw to this game's themes, so distractor images never come from
        // another game. The result can hold fewer than count rows when too few images exist.
        const string query = @"SELECT name, content FROM image WHERE subfolder_id != @ExcludedSubfolderId
                            AND subfolder_id IN (SELECT id FROM subfolder WHERE game_id = @GameId)
                            ORDER BY RANDOM() LIMIT @Count";

        using var connection = new SQLiteConnection(Constants.GAME_DB_PATH);
        connection.Open();

        using var command = new SQLiteCommand(query, connection);
        command.Parameters.AddWithValue("@GameId", gameId);
        command.Parameters.AddWithValue("@ExcludedSubfolderId", excludedSubfolderId);
        // LIMIT takes a bound parameter. A negative count means no limit in SQLite, so every
        // matching image would be returned.
        command.Parameters.AddWithValue("@Count", count);

        var images = new List<(string name, byte[] content)>();

        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            string name = reader["name"].ToString();
            byte[] content = (byte[])reader["content"];
            images.Add((name, content));
        }

        return images;
    }
}
