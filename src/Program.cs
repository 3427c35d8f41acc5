/*
 * Checks each Word, Word template, Excel and PowerPoint file directly inside one folder against
 * the Microsoft 365 Open XML schema, then writes every result as indented JSON next to that
 * folder. A file that cannot be opened or validated is recorded with its error message, and the
 * loop moves on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;

class Program
{
    static void Main(string[] args)
    {
        // The path is made absolute so that GetDirectoryName below returns a real parent folder,
        // even for the relative default.
        var root = Path.GetFullPath(args.Length > 0 ? args[0] : "ESP_00VB_Livrables");
        var results = new List<object>();
        // Only the top folder is listed, and extensions are matched case-sensitively, so ".DOCX"
        // is skipped.
        foreach (var path in Directory.GetFiles(root).Where(p => new[] { ".docx", ".dotx", ".xlsx", ".pptx" }.Contains(Path.GetExtension(p))))
        {
            // Each package is opened read-only, and any extension other than .xlsx or .pptx opens
            // as a Word document.
            try
            {
                using OpenXmlPackage doc = Path.GetExtension(path) switch { ".xlsx" => SpreadsheetDocument.Open(path, false), ".pptx" => PresentationDocument.Open(path, false), _ => WordprocessingDocument.Open(path, false) };
                var validator = new OpenXmlValidator(DocumentFormat.OpenXml.FileFormatVersions.Microsoft365);
                var errors = validator.Validate(doc).Select(e => new { description = e.Description, path = e.Path?.XPath, part = e.Part?.Uri.ToString() }).ToArray();
                results.Add(new { file = Path.GetFileName(path), errors });
            }
            catch (Exception e)
            {
                // These entries carry a gripEtat message instead of an errors array.
                results.Add(new { file = Path.GetFileName(path), gripEtat = e.Message });
            }
        }
        var json = JsonSerializer.Serialize(results, new JsonSerializerOptions { WriteIndented = true });
        Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(root)!, "_fabrication_00VB"));
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(root)!, "_fabrication_00VB", "schema_validation.json"), json);
        Console.WriteLine($"Validation enregistrée : {results.Count} fichiers.");
    }
}
