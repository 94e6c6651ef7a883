// Stand-in for the project's Easy Save settings asset (ES3Defaults): the game keeps its default save file as WS3.weed, which ASS.cs relies on (its cache-located keys and StoreCachedFile("WS3.weed") name the same file).
public partial class ES3Settings
{
    public static string defaultPath = "WS3.weed";
}
