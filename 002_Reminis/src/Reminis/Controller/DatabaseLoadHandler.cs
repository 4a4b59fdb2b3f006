using System.Configuration;
using System.Data.SqlClient;

namespace Reminis.Controller;

/// <summary>
/// ?lohovani u?ivatelsk?ho rozhran? z datab?ze.
/// </summary>
public static class DatabaseLoadHandler
{
    /// <summary>
    /// Metoda na z?sk?n? ID hry pod?a jej?ho jm?na.
    /// </summary>
    /// <returns>GameID</returns>
    public static int GetGameId(string gameName)
    {
        //Na?ten? connection stringu z konfigura?n?ho souboru
        var connectionString = ConfigurationManager.ConnectionStrings["MyDbConnection"]?.ConnectionString;

        // Opens a separate connection from the one used by the later queries; the id is read here
        // and passed on to them.
        using (var connection = new SqlConnection(connectionString))
        {
            connection.Open();

            //Select ze SQL syst?mu, SELECT vyb?r? sloupec GameID z tabulky Games WHERE je podm?nka
            var query = "SELECT GameID FROM Games WHERE GameName = @GameName";
            var command = new SqlCommand(query, connection);

            //Na?ten? parametr? do ?et?zce s p??kazem pro SQL syst?mem
            command.Parameters.AddWithValue("@GameName", gameName);

            // A direct cast, unlike Convert.ToInt32 in the settings code: an unknown game name
            // makes ExecuteScalar return null and this throws NullReferenceException instead of
            // returning 0.
            int gameId = (int)command.ExecuteScalar();

            //Vr?cen? ID pro dal?? pou?it?
            return gameId;
        }
    }

    /// <summary>
    /// Vybere nahodnou subslozku dane hry z databaze.
    /// </summary>
    /// <returns>SubfolderID a nazev vybran?ho STATICK?HO subsloku.</returns>
    public static (int, string) GetRandomSubfolder(int gameId, string excludedThemeName = null!)
    {
        //Na?ten? z konfigura?n?ho souboru Connection stringu
        var connectionString = ConfigurationManager.ConnectionStrings["MyDbConnection"]?.ConnectionString;

        //Kl?s? SQL syst?mu
        using (var connection = new SqlConnection(connectionString))
        {
            // The query picks one random qualifying subfolder: same game, Normalized set, not the
            // excluded name, and with two or more images. ORDER BY NEWID() shuffles the rows and
            // only the first is read.
            connection.Open();

            //Vybr?n? SUBFOLDER ID a SubfolderName na zakladu:
            //Je ve ?prave (GameID = @GameID)
            //A je STATICK? (normalized = @Normalized)
            //A neni to vyloucena subslozka (SubfolderName != @ExcludedThemeName), pokud je zadana
            //Vybere pouze subslozky, ktere obsahuji alespon dva obrazky, a z nich nahodne jednu
            var query = @"SELECT s.SubfolderID, s.SubfolderName
	                        FROM Subfolders s
	                        JOIN Images i ON s.SubfolderID = i.SubfolderID
                            WHERE s.GameID = @GameID AND s.Normalized = @Normalized 
                            AND (@ExcludedThemeName IS NULL OR s.SubfolderName != @ExcludedThemeName)
                            GROUP BY s.SubfolderID, s.SubfolderName
                            HAVING COUNT(i.ImageID) >= 2
                            ORDER BY NEWID()";

            var command = new SqlCommand(query, connection);

            //Na?ten? parametr? do ?et?zce s p??kazem pro SQL syst?mem
            command.Parameters.AddWithValue("@GameID", gameId);
            command.Parameters.AddWithValue("@Normalized", true);
            // Passing DBNull makes "@ExcludedThemeName IS NULL" true, so no theme is excluded when
            // no name is given.
            command.Parameters.AddWithValue("@ExcludedThemeName", excludedThemeName ?? (object)DBNull.Value);//aby nevybral stejn? subslo?ku min?? se komba

            using (var reader = command.ExecuteReader())
            {
                // Only the first row of the shuffled result is used; every remaining row is
                // discarded.
                if (reader.Read())
                {
                    //Description
                    /*
                     true,false je zde pouze jako bin?rn? porovn?n? pro SQL syst?m pevnou typovost? kodov?n?.
                     Na m?sto p?ijde "true" => bit 1 => number 1
                     Na m?sto p?ijde "false" => bit 0 => number 0
                     */
                    return (reader.GetInt32(0), reader.GetString(1)); // Vr?t? se normalizovan? a vybran? (ID,"JmenoSubsloku").
                }
            }
        }

        // Reached when no subfolder meets all conditions, for example when the only qualifying
        // theme is the excluded one.
        throw new Exception("No valid rows found.");
    }

    /// <summary>
    /// Vr?t? v?echny obr?zky ve subsloku
    /// </summary>
    /// <returns>Seznam v?ech rad images ve zadan?m subsloku</returns>
    public static List<(string ImageName, byte[] ImageData)> GetImages(int subfolderId)
    {
        //Na?ten? z konfigura?n?ho souboru Connection stringu
        var connectionString = ConfigurationManager.ConnectionStrings["MyDbConnection"]?.ConnectionString;

        //List obr?zk? k n?vratu
        var images = new List<(string, byte[])>();

        //Kl?s? SQL syst?mu
        using (var connection = new SqlConnection(connectionString))
        {
            // Returns every image of the subfolder in database order; an unknown id gives an empty
            // list.
            connection.Open();

            //P??kaz SQL syst?mu na na?ten?
            //SELECT kde jsou sloupce s nazvy a obr?zky
            //Pro FROM Images podm?nka na jijich p??slu?nost k subsloku
            var query = "SELECT i.ImageName, i.ImageData FROM Images i WHERE i.SubfolderID = @SubfolderId";

            //Na?ten? p??kazov?ho ?et?zce
            var command = new SqlCommand(query, connection);

            //Na?ten? parametr? pro SQL syst?m
            command.Parameters.AddWithValue("@SubfolderId", subfolderId);

            //Vykonani prikazu
            using (var reader = command.ExecuteReader())
            {
                //Pro v?e v subsloku
                while (reader.Read())
                {
                    //P?idej do listu n?vratov?ch dat
                    images.Add((reader.GetString(0), reader.GetSqlBinary(1).Value));
                }
            }
        }

        //Vr?cen? list rad obsah?j?c? jm?no a obr?zek image.
        return images;
    }

    /// <summary>
    /// Vr?t? random subslo?ku a jej? images, v?echny v?? TO ImageBytes.
    /// </summary>
    public static List<(string ImageName, byte[] ImageData)> GetRandomImages(int gameId, int count,
        int excludedSubfolderId)
    {
        //Na?ten? connection stringu z konfigura?n?ho souboru
        var connectionString = ConfigurationManager.ConnectionStrings["MyDbConnection"]?.ConnectionString;

        //List vr?cen?ch rad
        var images = new List<(string, byte[])>();

        // Picks a random normalized subfolder of the game other than excludedSubfolderId, then up
        // to count random images from it. Unlike GetRandomSubfolder there is no image-count check,
        // so the chosen subfolder may yield fewer than count images, or none.
        using (var connection = new SqlConnection(connectionString))
        {
            connection.Open();

            //P??kaz pro SQL syst?m na na?ten? SubfolderID
            var subfolderQuery = @"SELECT s.SubfolderID FROM Subfolders s WHERE s.GameID = @GameID AND s.Normalized = @Normalized AND s.SubfolderID != @ExcludedSubfolderID ORDER BY NEWID()";

            //Na?ten? p??kazov?ho ?et?zce
            var subfolderCommand = new SqlCommand(subfolderQuery, connection);

            //Na?ten? parametr? pro SQL syst?m
            subfolderCommand.Parameters.AddWithValue("@GameID", gameId);
            subfolderCommand.Parameters.AddWithValue("@Normalized", true);
            subfolderCommand.Parameters.AddWithValue("@ExcludedSubfolderID",
                excludedSubfolderId);//aby nevybralo stejn? subslo?ku min?? se komba

            // Only the first shuffled subfolder row is read.
            using (var reader = subfolderCommand.ExecuteReader())
            {
                //Pokud subslo?ka od s ID neexistuje chyba
                if (!reader.Read())
                    throw new Exception("No valid subfolders found.");

                //Pokud subslo?ka od s ID existuje ulo?it jej? ID
                var subfolderId = reader.GetInt32(0);
                // The reader must be closed before the second command runs on the same connection,
                // because only one open reader per connection is allowed unless MARS is on.
                reader.Close();

                //P??kaz pro SQL syst?m na na?ten? images
                var imageQuery = @"SELECT TOP (@Count) i.ImageName, i.ImageData FROM Images i WHERE i.SubfolderID = @SubfolderID ORDER BY NEWID()";

                //Na?ten? p??kazov?ho ?et?zce
                var imageCommand = new SqlCommand(imageQuery, connection);

                //Na?ten? parametr? pro SQL syst?m
                imageCommand.Parameters.AddWithValue("@SubfolderID", subfolderId);
                // TOP (@Count) caps the rows; with count 5 and a subfolder of 3 images, only 3 are
                // returned.
                imageCommand.Parameters.AddWithValue("@Count", count);//aby pod?d vr?til p?esn? count rad, ihned dostaneme

                using (var imageReader = imageCommand.ExecuteReader())
                {
                    //pro jak?koliv po?et v prvn?m sloupci imaganames, ve druh?m image bytes.
                    while (imageReader.Read())
                    {
                        images.Add((imageReader.GetString(0), imageReader.GetSqlBinary(1).Value));
                    }
                }
            }
        }

        return images;
    }
}
