using System.Configuration;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Static helpers behind the theme settings screen; every method opens its own connection from the
/// "MyDbConnection" entry in App.config, so nothing is held between calls.
/// </summary>
public static class DatabaseSettingsHandler
{
    /// <summary>
    /// Returns each distinct game name once; on any failure the error is shown in a message box and
    /// the list is returned as filled so far, often empty, so callers cannot tell an error from a
    /// database with no games.
    /// </summary>
    public static List<string> GetAllGames()
    {
        var gamesList = new List<string>();
        
        try
        {
            //N?ta?en? z App.config
            var connectionString = ConfigurationManager.ConnectionStrings["MyDbConnection"]?.ConnectionString;

            //Kl?s? SQL syst?mu
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();

                //DISTINCT vybere unik?tn? nazvy her
                var command = new SqlCommand("SELECT DISTINCT GameName FROM Games", connection);
                // The reader is not in its own using block; it is closed only when the connection
                // is disposed at the end of the using.
                var reader = command.ExecuteReader();

                //V?e ulo?? do listu
                while (reader.Read())
                {
                    gamesList.Add(reader.GetString(0));
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Error loading game types from SQL syst?m: {ex.Message}");
        }

        //V?e vr?t
        return gamesList;
    }
    
    /// <summary>
    /// Lists the distinct subfolder names under the game whose name matches exactly; an unknown
    /// game gives an empty list, and errors are shown and swallowed like in GetAllGames.
    /// </summary>
    public static List<string> GetSubfoldersForGame(string selectedGame)
    {
        var subfoldersList = new List<string>();

        try
        {
            //N?ta?en? z App.config
            var connectionString = ConfigurationManager.ConnectionStrings["MyDbConnection"]?.ConnectionString;

            //Kl?s? SQL syst?mu
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();

                //Vybere subslo?ky
                //WHERE je pro to, aby vzal pouze subslo?ky z p?edem vybran? hry
                //SELECT DISTINCT zajist?, aby ka?d? jm?no subsloku bylo unik?tn?
                var command = new SqlCommand("SELECT DISTINCT Subfolders.SubfolderName FROM Subfolders INNER JOIN Games ON Subfolders.GameID = Games.GameID WHERE Games.GameName = @GameName", connection);

                //P?id?n? jm?na hry do p??kazov?ho ?et?zce
                command.Parameters.AddWithValue("@GameName", selectedGame);

                var reader = command.ExecuteReader();

                //Ulo?? subslo?ky do listu
                while (reader.Read())
                {
                    subfoldersList.Add(reader.GetString(0));
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Error se na?ten?m subslo?ek z datab?ze: {ex.Message}");
        }

        //Vr?t? list subslo?ek
        return subfoldersList;
    }
    
    /// <summary>
    /// Deletes every image row in the named subfolder of the named game, leaving the subfolder row
    /// itself in place, so the theme still appears in GetSubfoldersForGame afterwards.
    /// </summary>
    public static void DeleteImagesBySubfolder(string selectedGame, string selectedSubfolder, ComboBox subfolderComboBox)
    {
        try
        {
            //?pravy UI
            subfolderComboBox.IsEnabled = false;
            // A temporary status item is appended and selected so the disabled combo box shows
            // progress; it is removed again by its text once the delete finishes.
            subfolderComboBox.Items.Add("Deleting images...");
            // Count - 1 selects the item just appended.
            subfolderComboBox.SelectedIndex = subfolderComboBox.Items.Count - 1;

            //Z?sk?n? connection stringu z konfigura?n?ho souboru
            var connectionString = ConfigurationManager.ConnectionStrings["MyDbConnection"]?.ConnectionString;

            //Kl?s? SQL syst?mu
            using (var connection = new SqlConnection(connectionString))
            {
                // Everything here runs synchronously on the calling thread, so with the two sleeps
                // the caller is blocked for at least 3.75 seconds plus the query time.
                connection.Open();
                
                //P??kaz SQL syst?mu na vymaz?n? obr?zk?
                //DELETE FROM zna?? v binn? SQL
                //FROM Images ur?uje kter? tabulka ma b?t upravena
                //WHERE p?i?azuje espe?n? obr?zky
                var command = new SqlCommand(@"DELETE FROM Images WHERE SubfolderID IN (SELECT SubfolderID FROM Subfolders INNER JOIN Games ON Subfolders.GameID = Games.GameID WHERE Games.GameName = @GameName AND Subfolders.SubfolderName = @SubfolderName)", connection);
                
                // Simulace zpo?d?n?
                Thread.Sleep(2500); // 1000 ms = 1 sekunda

                //Vytvo?en? ?et?zce s parametry pro pou?it? v p??kaz? SQL syst?mem
                command.Parameters.AddWithValue("@GameName", selectedGame);
                // No matching game and subfolder means the IN list is empty and the DELETE removes
                // zero rows without raising an error.
                command.Parameters.AddWithValue("@SubfolderName", selectedSubfolder);

                //Proveden? p??kazu, d?le?it? pro vymaz?n? images v SQL syst?mu
                command.ExecuteNonQuery();
            }

            //Pozastaven? a refresh UI
            Thread.Sleep(1250); // 1000 ms = 1 sekunda
        }
        catch (Exception ex)
        {
            //Pokud se cokoliv pokaz? vyp?ne
            MessageBox.Show($"Error deleting images: {ex.Message}");
        }
        finally
        {
            // These restore steps run whether or not the delete threw, so the combo box is enabled
            // again and no longer shows the status item.
            subfolderComboBox.Items.Remove("Deleting images...");
            // Index 0 assumes the combo box still holds at least one item after the status item is
            // removed.
            subfolderComboBox.SelectedIndex = 0;
            subfolderComboBox.IsEnabled = true;
        }
    }
    
    /// <summary>
    /// Adds a theme as a new subfolder plus its images in one transaction: either all rows are
    /// committed or none. Unlike the other methods here, errors are rethrown to the caller rather
    /// than shown.
    /// </summary>
    public static void AddNewTheme(string gameType, string themeName, List<string> imageNames, List<byte[]> imageBytes)
    {
        // Z?sk?n? connection stringu z konfigura?n?ho souboru
        var connectionString = ConfigurationManager.ConnectionStrings["MyDbConnection"]?.ConnectionString;

        //Kl?s? SQL syst?mu
        using (var connection = new SqlConnection(connectionString))
        {
            connection.Open();
            // The transaction must be passed to every command below; a command on this connection
            // without it would be rejected while the transaction is open.
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    //Zji?t?n? ID hry p?esn? podle jm?na odpov?daj?c? hry
                    var gameId = GetGameId(connection, transaction, gameType);

                    //P?id?n? nov?ho subsloku do datab?ze
                    var subfolderId = InsertSubfolder(connection, transaction, gameId, themeName);

                    //Vlozeni vsech obrazku i s jejich nazvy do nove subslozky
                    for (int i = 0; i < imageNames.Count; i++)
                    {
                        // imageNames and imageBytes are paired by index; imageBytes needs at least
                        // as many entries as imageNames or this throws and the whole theme rolls
                        // back.
                        InsertImage(connection, transaction, subfolderId, imageNames[i], imageBytes[i]);
                    }

                    //Commitni proveden? zm?ny tor datab?ze
                    transaction.Commit();
                }
                catch
                {
                    //Pokud se cokoliv pokaz? rollbacknout
                    transaction.Rollback();
                    // Rethrow keeps the original exception and stack trace after the rollback.
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Looks up a game id inside the caller's transaction. ExecuteScalar gives null for an unknown
    /// name, and Convert.ToInt32 turns null into 0, so the subfolder is then inserted with GameID 0
    /// rather than failing here.
    /// </summary>
    private static int GetGameId(SqlConnection connection, SqlTransaction transaction, string gameName)
    {
        //Nacte ID hry podle jejiho presneho jmena
        var query = "SELECT GameID FROM Games WHERE GameName = @GameName";
        var command = new SqlCommand(query, connection, transaction);
        command.Parameters.AddWithValue("@GameName", gameName);

        var result = command.ExecuteScalar();

        return Convert.ToInt32(result);
    }

    /// <summary>
    /// Inserts the subfolder row and returns its new identity value read through the OUTPUT clause
    /// in the same statement.
    /// </summary>
    private static int InsertSubfolder(SqlConnection connection, SqlTransaction transaction, int gameId, string themeName)
    {
        //Vytvoreni retezce pro vlozeni subslozky
        //INSERT INTO tabulce Subfolders do sloupcu uvedenych v zavorce
        //OUTPUT vrati ID nove vytvoreneho subsloku, protoze je IDENTITY
        //Hodnoty n?sleduj?c? za VALUES jsou parametry
        var query = "INSERT INTO Subfolders (GameID, SubfolderName) OUTPUT INSERTED.SubfolderID VALUES (@GameID, @SubfolderName)";
        var command = new SqlCommand(query, connection, transaction);
        
        //Na?ten? vytv???n?ho ?et?zce parametry pro SQL syst?mu
        command.Parameters.AddWithValue("@GameID", gameId);
        command.Parameters.AddWithValue("@SubfolderName", themeName);

        //Vykonani prikazu a vraceni ID nove vytvoreneho subsloku pro dalsi operace v SQL
        return Convert.ToInt32(command.ExecuteScalar());
    }

    /// <summary>
    /// Inserts one image row; AddWithValue infers the parameter type from the byte array, so
    /// ImageData is sent as binary.
    /// </summary>
    private static void InsertImage(SqlConnection connection, SqlTransaction transaction, int subfolderId, string imageName, byte[] imageBytes)
    {
        //Vytvoreni retezce pro vlozeni obrazku
        //INSERT INTO tabulce Images do sloupcu uvedenych v zavorce
        //Hodnoty n?sleduj?c? za VALUES jsou parametry
        var query = "INSERT INTO Images (SubfolderID, ImageName, ImageData) VALUES (@SubfolderID, @ImageName, @ImageData)";
        var command = new SqlCommand(query, connection, transaction);
        
        //Na?ten? vytv???n?ho ?et?zce parametry pro SQL syst?mu
        command.Parameters.AddWithValue("@SubfolderID", subfolderId);
        command.Parameters.AddWithValue("@ImageName", imageName);
        command.Parameters.AddWithValue("@ImageData", imageBytes);

        //Vykon?n? vytvo?en?ho p??kazu
        command.ExecuteNonQuery();
    }
}
