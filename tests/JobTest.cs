/*
 * Builds a temporary folder with a minimal Word document, an empty workbook, a fake .pptx and a
 * .txt file, runs the Program assembly's entry point on it, then checks the JSON report written to
 * a sibling folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using X = DocumentFormat.OpenXml.Spreadsheet;
using Xunit;

public class JobTest
{
    [Fact]
    public void ValidatesEachOfficeFileAndWritesTheReportBesideTheFolder()
    {
        // The random Guid parent keeps runs apart, and the report is later read from
        // "_fabrication_00VB" beside this folder.
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "ESP_00VB_Livrables");
        Directory.CreateDirectory(dir);
        using (var doc = WordprocessingDocument.Create(Path.Combine(dir, "a.docx"), WordprocessingDocumentType.Document))
            doc.AddMainDocumentPart().Document = new W.Document(new W.Body());
        // With no sheets, the workbook part is expected to report errors, as asserted for b.xlsx.
        using (var xls = SpreadsheetDocument.Create(Path.Combine(dir, "b.xlsx"), SpreadsheetDocumentType.Workbook))
            xls.AddWorkbookPart().Workbook = new X.Workbook(new X.Sheets());
        // Plain text cannot open as a package; its entry is expected to carry "gripEtat".
        File.WriteAllText(Path.Combine(dir, "c.pptx"), "not a package");
        File.WriteAllText(Path.Combine(dir, "d.txt"), "ignored");

        // The static entry point takes no target and receives one string-array argument.
        Assembly.Load("Program").EntryPoint!.Invoke(null, new object[] { new[] { dir } });

        var report = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "..", "_fabrication_00VB", "schema_validation.json"))).RootElement;
        // Three entries means d.txt is skipped.
        Assert.Equal(3, report.GetArrayLength());
        foreach (var entry in report.EnumerateArray())
            switch (entry.GetProperty("file").GetString())
            {
                case "a.docx": Assert.Equal(0, entry.GetProperty("errors").GetArrayLength()); break;
                case "b.xlsx": Assert.Equal("/xl/workbook.xml", entry.GetProperty("errors")[0].GetProperty("part").GetString()); break;
                case "c.pptx": Assert.True(entry.TryGetProperty("gripEtat", out _)); break;
                default: Assert.Fail("unexpected entry"); break;
            }
    }
}
