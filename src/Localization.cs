/// <summary>
/// The game's texts by key, in one language.
/// </summary>
public static class Localization
{
    public static string getText(string key)
    {
        switch (key)
        {
            case "5": return "Your move";
            case "12": return "No move: take a tile from the boneyard";
            case "2": return "Bot 1 wins";
            case "3": return "Bot 2 wins";
            case "4": return "You win";
            case "RAVWIN": return "Fish: nobody can move";
            default: return key;
        }
    }
}
