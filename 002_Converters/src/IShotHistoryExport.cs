/*
 * Declares what a shot-history exporter implements: open a document with header text and image,
 * add tables of headers and rows, then close.
 */
using sharpPDF;
using sharpPDF.Enumerators;
using System.Collections.Generic;
using UnityEngine;


public interface IShotHistoryExport
{
    void CreateDocument(string pathToDocument, string headerText, Texture2D headerImage);
    void CloseDocument();
    void CreateTable(int numOfColumns);
    void CloseCurrentTable();
    void AddClubHeader(string clubString);
    void AddTableHeader(List<KeyValuePair<string, string>> headerValues);
    /// <summary>
    /// The text colour parameter uses the iTextSharp colour type, so implementers reference that
    /// library.
    /// </summary>
    void AddRow(IEnumerable<string> elements, iTextSharp.text.BaseColor textColor);
}
