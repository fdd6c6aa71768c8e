/*
 * Extension methods keep a player's score in the Photon custom property "score": SetScore
 * overwrites it, AddScore adds to the value GetScore reads and writes the sum, and GetScore
 * returns 0 when the property is absent.
 */
using ExitGames.Client.Photon;


public static class ScoreExtensions
{
    public static void SetScore(this PhotonPlayer player, int newScore)
    {
        Hashtable scoreProp = new Hashtable();
        scoreProp["score"] = newScore;
        player.SetCustomProperties(scoreProp);
    }

    public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent)
    {
        int current = player.GetScore();
        current = current + scoreToAddToCurrent;

        Hashtable scoreProp = new Hashtable();
        scoreProp["score"] = current;
        player.SetCustomProperties(scoreProp);
    }

    public static int GetScore(this PhotonPlayer player)
    {
        object score;
        if (player.customProperties.TryGetValue("score", out score))
        {
            // The unboxing cast expects an int, which is the type both setters store.
            return (int)score;
        }

        return 0;
    }
}
