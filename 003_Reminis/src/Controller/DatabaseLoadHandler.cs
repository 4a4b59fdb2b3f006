/*
 * Reads game data from a local SQLite file. A game name resolves to an id, a game id yields a
 * random theme, and a theme id yields that theme's images; a second query draws random images from
 * the game's other themes. Each method opens and disposes its own connection, so calls share no
 * state and can come in any order. Lookups that find no row return -1, (-1, null) or an empty
 * list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data.SQLite;

namespace Reminis.Controller
{
    public static class DatabaseLoadHandler
    {
        /// <summary>
        /// A relative path, so SQLite resolves it against the process's current working directory.
        /// </summary>
        private static readonly string ConnectionString = "Data Source=obrazky.db;Version=3;";

        /// <summary>
        /// Returns the id of the game row whose name matches exactly. When no row matches,
        /// ExecuteScalar gives null and the method returns -1.
        /// </summary>
        public static int GetGameId(string gameName)
        {
            using (var connection = new SQLiteConnection(ConnectionString))
            {
                connection.Open();
                string query = @"SELECT IdHry FROM Hra WHERE NazevHry = @GameName;";

                using (var command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@GameName", gameName);
                    var result = command.ExecuteScalar();
                    return result != null ? Convert.ToInt32(result) : -1;
                }
            }
        }
        /// <summary>
        /// Picks one theme of the game at random. A null or empty excludedThemeName means no
        /// exclusion.
        /// </summary>
        public static (int, string) GetRandomSubfolder(int gameId, string excludedThemeName = null)
        {
            using (var connection = new SQLiteConnection(ConnectionString))
            {
                connection.Open();

                string query = "SELECT IdTema, NazevTematu FROM Tema WHERE IdHry = @GameId";
                // The clause and its parameter are added under the same test, so the SQL text and
                // the bound parameters always stay in step.
                if (!string.IsNullOrEmpty(excludedThemeName))
                {
                    query += " AND NazevTematu <> @ExcludedThemeName";
                }
                // Ordering by RANDOM() with LIMIT 1 yields one random row. If the game has no
                // themes, or only the excluded one, the reader is empty and (-1, null) is
                // returned.
                query += " ORDER BY RANDOM() LIMIT 1;";

                using (var command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@GameId", gameId);
                    if (!string.IsNullOrEmpty(excludedThemeName))
                    {
                        command.Parameters.AddWithValue("@ExcludedThemeName", excludedThemeName);
                    }

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            int idTema = reader.GetInt32(0);
                            string nazevTematu = reader.GetString(1);
                            return (idTema, nazevTematu);
                        }
                    }
                }
            }
            return (-1, null);
        }
        /// <summary>
        /// Loads every image of one theme as a name plus raw bytes, in the order SQLite returns
        /// them. An unknown id yields an empty list.
        /// </summary>
        public static List<(string Name, byte[] Data)> GetImages(int subfolderId)
        {
            List<(string, byte[])> images = new List<(string, byte[])>();

            using (var connection = new SQLiteConnection(ConnectionString))
            {
                connection.Open();
                string query = @"SELECT NazevObrazku, DataObrazku FROM Obrazek WHERE IdTema = @SubfolderId;";
                using (var command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@SubfolderId", subfolderId);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string name = reader.GetString(0);
                            // The blob column comes back as an object and is cast to byte[], which
                            // reads the whole image into memory at once.
                            byte[] data = (byte[])reader.GetValue(1);

                            images.Add((name, data));
                        }
                    }
                }
            }

            return images;
        }
        /// <summary>
        /// Draws up to count random images from all of the game's themes except
        /// excludedSubfolderId. Asking for 3 when the other themes hold 10 images gives 3, and when
        /// they hold only 2 it gives 2.
        /// </summary>
        public static List<(string Name, byte[] Data)> GetRandomImages(int gameId, int count, int excludedSubfolderId)
        {
            List<(string, byte[])> images = new List<(string, byte[])>();

            using (var connection = new SQLiteConnection(ConnectionString))
            {
                connection.Open();
                // The subquery limits the images to this game's themes. Exclusion here is by theme
                // id, whereas GetRandomSubfolder excludes by theme name.
                string query = @"SELECT NazevObrazku, DataObrazku FROM Obrazek WHERE IdTema IN (SELECT IdTema FROM Tema WHERE IdHry = @GameId AND IdTema != @ExcludedSubfolderId) ORDER BY RANDOM() LIMIT @Count;";
                using (var command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@GameId", gameId);
                    command.Parameters.AddWithValue("@ExcludedSubfolderId", excludedSubfolderId);
                    command.Parameters.AddWithValue("@Count", count);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string name = reader.GetString(0);
                            byte[] data = (byte[])reader.GetValue(1);

                            images.Add((name, data));
                        }
                    }
                }
            }

            return images;
        }
    }
}
