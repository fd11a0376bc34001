using UnityEngine;

/// <summary>
/// The small board beside the tee: the top three places, a row each (Row1 to Row3), with a name or
/// date column and a score column.
/// </summary>
public class MiniScoreBoardManager : MonoBehaviour
{
    private const int RowCount = 3;
    private const int ColumnCount = 3;

    [SerializeField]
    private UILabel _header;

    private readonly string[,] _cells = new string[RowCount, ColumnCount];

    /// <summary>
    /// Empties the rows and heads the board for one player's best shots or the players' places.
    /// </summary>
    public void SetUp(bool isSinglePlayer)
    {
        _header.text = isSinglePlayer ? "YOUR BEST SHOTS" : "LEADERS";
        for (int row = 0; row < RowCount; row++)
        {
            for (int col = 0; col < ColumnCount; col++)
                UpdateDataRow(row, col, string.Empty);
        }
    }

    public void Display(bool show)
    {
        gameObject.SetActive(show);
    }

    public void UpdateDataRow(int row, int col, string value)
    {
        _cells[row, col] = value;
        string text = string.Empty;
        for (int i = 0; i < ColumnCount; i++)
        {
            if (!string.IsNullOrEmpty(_cells[row, i]))
                text += (text.Length == 0 ? string.Empty : "  ") + _cells[row, i];
        }
        transform.FindChild("Row" + (row + 1)).GetComponent<UILabel>().text = text;
    }
}
