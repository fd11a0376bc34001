using System;
using System.Collections;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using UnityEngine;

/// <summary>
/// Writes a bag mapping game's results as a PDF file in the program's data folder: the date, the
/// two overview graphs with the bag's figures, then a page a club in sorted order with its graph,
/// figures and shots. Distances are in the current units.
/// </summary>
public class BmPdfExportController
{
    private const float GraphMaxWidth = 500f;
    private const float GraphMaxHeight = 240f;

    private static readonly Font TitleFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 16f);

    /// <summary>
    /// graphs holds the side and the top overview's graph, then one graph a club in sorted order.
    /// Builds one page a frame, then writes the file and calls onFinish.
    /// </summary>
    public IEnumerator ExportGame(BagMappingGameData gameData, Texture2D[] graphs, Action onFinish)
    {
        gameData.Calculate();
        bool isTotal = gameData.IsTotalSelected;
        var stream = new MemoryStream();
        var document = new Document(PageSize.A4);
        PdfWriter.GetInstance(document, stream);
        document.Open();

        document.Add(new Paragraph("BAG MAPPING", TitleFont));
        document.Add(new Paragraph(gameData.GameStartTime.ToString("D").ToUpper()));
        document.Add(new Paragraph(string.Format("DISTANCES: {0}, IN {1}", isTotal ? "TOTAL" : "CARRY", UnitsConverter.CurrentDistanceUnitsShort)));
        AddGraph(document, graphs[0]);
        document.Add(new Paragraph("AVG GAP: " + BagMappingFinalResultsView.FormatDistance(isTotal ? gameData.AvgTotalGAP : gameData.AvgCarryGAP)));
        document.Add(new Paragraph(BagMappingFinalResultsView.FormatGap("CLOSEST GAP", gameData.ClosestGap)));
        document.Add(new Paragraph(BagMappingFinalResultsView.FormatGap("FARTHEST GAP", gameData.FarthestGap)));
        AddGraph(document, graphs[1]);
        document.Add(new Paragraph("AVG DISPERSION: " + BagMappingFinalResultsView.FormatYards(isTotal ? gameData.AvgTotalDispersion : gameData.AvgCarryDispersion)));
        document.Add(new Paragraph("AVG OFFLINE: " + BagMappingFinalResultsView.FormatOffline(gameData.AvgOffline)));
        document.Add(new Paragraph("SHOT SHAPE TENDENCY: " + gameData.AvgTendencyString));
        document.Add(new Paragraph("SIDE ANGLE: " + gameData.AvgSideAngleString));
        yield return null;

        var points = gameData.SortedPoints;
        for (int i = 0; i < points.Count; i++)
        {
            document.NewPage();
            document.Add(new Paragraph(string.Format("CLUB {0} OF {1}: {2}", i + 1, points.Count, points[i].ClubName), TitleFont));
            AddGraph(document, graphs[i + 2]);
            document.Add(GetFiguresTable(points[i], isTotal));
            document.Add(GetShotsTable(points[i]));
            yield return null;
        }

        document.Close();
        Directory.CreateDirectory(Application.persistentDataPath);
        string path = Path.Combine(Application.persistentDataPath, "BagMapping_" + gameData.GameStartTime.ToString("yyyy-MM-dd_HH-mm-ss") + ".pdf");
        File.WriteAllBytes(path, stream.ToArray());
        AppLog.Log("Bag mapping results exported to " + path, true);
        onFinish();
    }

    /// <summary>The graph's pixels as an RGB image, its top row first, scaled to fit the page.</summary>
    private static void AddGraph(Document document, Texture2D graph)
    {
        var rgb = new byte[graph.width * graph.height * 3];
        for (int y = 0; y < graph.height; y++)
        {
            for (int x = 0; x < graph.width; x++)
            {
                var color = graph.GetPixel(x, graph.height - 1 - y);
                int k = (y * graph.width + x) * 3;
                rgb[k] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f);
                rgb[k + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f);
                rgb[k + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f);
            }
        }
        var image = Image.GetInstance(graph.width, graph.height, 3, 8, rgb);
        image.ScaleToFit(GraphMaxWidth, GraphMaxHeight);
        document.Add(image);
    }

    /// <summary>The club's figures as on its results page; gaps follow the carry or total choice.</summary>
    private static PdfPTable GetFiguresTable(BagMappingPointSetup point, bool isTotal)
    {
        var table = new PdfPTable(2) { SpacingBefore = 10f };
        table.AddCell("AVG CARRY");
        table.AddCell(string.Format("{0:F0} {1}", point.AvgCarry, UnitsConverter.CurrentDistanceUnitsShort));
        table.AddCell("AVG TOTAL");
        table.AddCell(string.Format("{0:F0} {1}", point.AvgTotal, UnitsConverter.CurrentDistanceUnitsShort));
        table.AddCell("DISPERSION");
        table.AddCell(BagMappingFinalResultsView.FormatYards(isTotal ? point.TotalDispersion : point.CarryDispersion));
        table.AddCell("OFFLINE TENDENCY");
        table.AddCell(BagMappingFinalResultsView.FormatOffline(point.AvgOffline));
        table.AddCell("SHOT SHAPE TENDENCY");
        table.AddCell(point.TendencyString);
        table.AddCell("GAP TO NEXT CLUB");
        table.AddCell(BagMappingFinalResultsView.FormatDistance(isTotal ? point.GAPTotalNextPoint : point.GAPCarryNextPoint));
        table.AddCell("GAP TO PREVIOUS CLUB");
        table.AddCell(BagMappingFinalResultsView.FormatDistance(isTotal ? point.GAPTotalPrevPoint : point.GAPCarryPrevPoint));
        return table;
    }

    /// <summary>
    /// One row a shot, carry and roll rounded apart as the results page does, then the average row.
    /// </summary>
    private static PdfPTable GetShotsTable(BagMappingPointSetup point)
    {
        var table = new PdfPTable(5) { SpacingBefore = 10f };
        foreach (var header in new[] { "SHOT", "CARRY", "TOTAL", "OFFLINE", "SHAPE" })
            table.AddCell(header);
        for (int i = 0; i < point.Shots.Count; i++)
        {
            var flight = point.Shots[i].ShotFlightData;
            int carry = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(flight.carry));
            int roll = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(flight.roll));
            table.AddCell((i + 1).ToString());
            table.AddCell(carry.ToString());
            table.AddCell((carry + roll).ToString());
            table.AddCell(UnitsConverter.Instance.GetDistance(flight.offline).ToString("F1"));
            table.AddCell(point.Shots[i].GetTendency());
        }
        table.AddCell("AVG");
        table.AddCell(point.AvgCarry.ToString("F0"));
        table.AddCell(point.AvgTotal.ToString("F0"));
        table.AddCell(UnitsConverter.Instance.GetDistance(point.AvgOffline).ToString("F1"));
        table.AddCell(point.TendencyString);
        return table;
    }
}
