/*
 * Returns a localized praise string picked at random from a fixed list of text codes, and never
 * returns the same entry twice in a row.
 */
using Zalvevex.Common;

/// <summary>
/// A manager providing good feedback messages
/// </summary>
public class CheerManager : Manager<CheerManager>
{
    private string[] _randomNiceMessageCodes = new string[] { "text_awesome", "text_great", "text_super", "text_splendid", };
    private int _lastMessage = -1;

    public string GetRandomCheer()
    {
        int index;

        // Picks again while the index matches _lastMessage. That field starts at -1, so the first
        // call accepts any index.
        do
        {
            index = UnityEngine.Random.Range(0, _randomNiceMessageCodes.Length);
        }
        while (index == _lastMessage);

        _lastMessage = index;

        return LocalizationManager.GetLocalizedText(_randomNiceMessageCodes[_lastMessage]);
    }
}
