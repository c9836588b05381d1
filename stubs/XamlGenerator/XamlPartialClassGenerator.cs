// The XAML build step, standing in for Silverlight's XAML compiler: each view with an x:Class gets its partial class (fields + InitializeComponent).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Diagnostics;
using Microsoft.CodeAnalysis.Text;

namespace XamlGenerator
{
    /// <summary>
    /// For every .xaml AdditionalFile whose root has an x:Class, emits <c>partial class</c> with one internal field per
    /// x:Name outside templates and styles (typed by its element) and a public, idempotent <c>InitializeComponent()</c>
    /// that calls <c>Application.LoadComponent</c> with the view's component URI and then fills each field from FindName.
    /// </summary>
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlPartialClassGenerator : IIncrementalGenerator
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string FrameworkElementName = "System.Windows.FrameworkElement";

        private static readonly string[] PresentationNamespaces =
        {
            "http://schemas.microsoft.com/winfx/2006/xaml/presentation",
            "http://schemas.microsoft.com/client/2007",
        };

        // CLR namespaces searched, in order, for an element of a presentation XML namespace.
        private static readonly string[] PresentationClrNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes",
            "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging",
            "System.Windows.Media.Effects", "System.Windows.Documents", "System.Windows.Data", "System.Windows.Input",
        };

#pragma warning disable RS2008 // no release tracking for a project-internal build step
        private static readonly DiagnosticDescriptor MalformedXaml = new DiagnosticDescriptor(
            "XG0001", "XAML could not be read", "XAML file '{0}' could not be read: {1}", "XamlGenerator",
            DiagnosticSeverity.Warning, true);

        private static readonly DiagnosticDescriptor UnresolvedType = new DiagnosticDescriptor(
            "XG0002", "XAML element type not found", "Type of element '{0}' (xmlns '{1}') named '{2}' was not found; field typed as object",
            "XamlGenerator", DiagnosticSeverity.Warning, true);

        private static readonly DiagnosticDescriptor BadName = new DiagnosticDescriptor(
            "XG0003", "XAML name gives no field", "Name '{0}' in '{1}' gives no field: {2}", "XamlGenerator",
            DiagnosticSeverity.Warning, true);
#pragma warning restore RS2008

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var views = context.AdditionalTextsProvider
                .Where(file => file.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Combine(context.AnalyzerConfigOptionsProvider)
                .Select((pair, cancel) => (File: pair.Left, Options: pair.Right.GetOptions(pair.Left)))
                .Combine(context.CompilationProvider);
            context.RegisterSourceOutput(views, (spc, pair) => Generate(spc, pair.Left.File, pair.Left.Options, pair.Right));
        }

        private sealed class NamedElement
        {
            public string Name;
            public XElement Element;
            public bool FromXName;
        }

        private static void Generate(SourceProductionContext spc, AdditionalText file, AnalyzerConfigOptions options, Compilation compilation)
        {
            XDocument document;
            try
            {
                string text = file.GetText(spc.CancellationToken)?.ToString();
                if (text == null)
                {
                    spc.ReportDiagnostic(Diagnostic.Create(MalformedXaml, Location.None, file.Path, "the file could not be read"));
                    return;
                }
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = XmlReader.Create(new StringReader(text), settings))
                {
                    document = XDocument.Load(reader, LoadOptions.SetLineInfo);
                }
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                var xmlError = e as XmlException;
                var location = xmlError != null ? At(file.Path, xmlError.LineNumber, xmlError.LinePosition) : Location.None;
                spc.ReportDiagnostic(Diagnostic.Create(MalformedXaml, location, file.Path, e.Message));
                return;
            }

            XElement root = document.Root;
            string className = root == null ? null : ((string)root.Attribute(XName.Get("Class", XamlNamespace)))?.Trim();
            if (string.IsNullOrEmpty(className))
            {
                return;
            }

            var names = new List<NamedElement>();
            Collect(root, names);

            // An Application (or any root that is no FrameworkElement) has no FindName: it only loads its XAML.
            INamedTypeSymbol rootType = ResolveType(root, compilation);
            bool canFindName = rootType != null
                ? DerivesFrom(rootType, FrameworkElementName)
                : root.Name.LocalName != "Application" && root.Name.LocalName != "ResourceDictionary";

            var fields = new List<(string Name, string Type)>();
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (NamedElement named in canFindName ? names : new List<NamedElement>())
            {
                INamedTypeSymbol type = ResolveType(named.Element, compilation);
                if (!named.FromXName && (type == null || !DerivesFrom(type, FrameworkElementName)))
                {
                    continue;
                }
                if (!SyntaxFacts.IsValidIdentifier(named.Name))
                {
                    spc.ReportDiagnostic(Diagnostic.Create(BadName, At(file.Path, named.Element), named.Name, file.Path, "not a valid identifier"));
                    continue;
                }
                if (!seen.Add(named.Name))
                {
                    spc.ReportDiagnostic(Diagnostic.Create(BadName, At(file.Path, named.Element), named.Name, file.Path, "the name is used twice"));
                    continue;
                }
                string typeName = "object";
                if (type != null)
                {
                    typeName = type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
                }
                else
                {
                    spc.ReportDiagnostic(Diagnostic.Create(UnresolvedType, At(file.Path, named.Element),
                        named.Element.Name.LocalName, named.Element.Name.NamespaceName, named.Name));
                }
                fields.Add((named.Name, typeName));
            }

            string relativePath = RelativePath(file.Path, options);
            string uri = "/" + (compilation.AssemblyName ?? "") + ";component/" + relativePath;
            spc.AddSource(HintName(relativePath), Emit(className, uri, fields));
        }

        // Walks the object tree, collecting names that live in the view's own namescope; templates and styles have their own.
        private static void Collect(XElement element, List<NamedElement> names)
        {
            string local = element.Name.LocalName;
            if (local.IndexOf('.') >= 0)
            {
                // A property element (Grid.Resources, Button.Content ...): its content belongs to the owner's namescope.
                if (local == "Setter.Value")
                {
                    return;
                }
                foreach (XElement child in element.Elements())
                {
                    Collect(child, names);
                }
                return;
            }

            string xName = (string)element.Attribute(XName.Get("Name", XamlNamespace));
            string plainName = (string)element.Attribute("Name");
            if (!string.IsNullOrWhiteSpace(xName))
            {
                names.Add(new NamedElement { Name = xName.Trim(), Element = element, FromXName = true });
            }
            else if (!string.IsNullOrWhiteSpace(plainName))
            {
                names.Add(new NamedElement { Name = plainName.Trim(), Element = element, FromXName = false });
            }

            if (local == "Style" || local.EndsWith("Template", StringComparison.Ordinal))
            {
                return;
            }
            foreach (XElement child in element.Elements())
            {
                Collect(child, names);
            }
        }

        private static INamedTypeSymbol ResolveType(XElement element, Compilation compilation)
        {
            string xmlns = element.Name.NamespaceName;
            string local = element.Name.LocalName;
            IEnumerable<string> clrNamespaces;
            if (PresentationNamespaces.Contains(xmlns))
            {
                clrNamespaces = PresentationClrNamespaces;
            }
            else if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string ns = xmlns.Substring("clr-namespace:".Length);
                int semicolon = ns.IndexOf(';');
                clrNamespaces = new[] { (semicolon >= 0 ? ns.Substring(0, semicolon) : ns).Trim() };
            }
            else
            {
                return null;
            }

            foreach (string ns in clrNamespaces)
            {
                string metadataName = ns.Length == 0 ? local : ns + "." + local;
                INamedTypeSymbol type = compilation.GetTypeByMetadataName(metadataName);
                if (type == null)
                {
                    // Ambiguous across references: take the first one this assembly can see.
                    type = compilation.GetTypesByMetadataName(metadataName)
                        .FirstOrDefault(t => compilation.IsSymbolAccessibleWithin(t, compilation.Assembly));
                }
                if (type != null && compilation.IsSymbolAccessibleWithin(type, compilation.Assembly))
                {
                    return type;
                }
            }
            return null;
        }

        private static bool DerivesFrom(INamedTypeSymbol type, string baseName)
        {
            for (INamedTypeSymbol t = type; t != null; t = t.BaseType)
            {
                if (t.ToDisplayString() == baseName)
                {
                    return true;
                }
            }
            return false;
        }

        // The view's path relative to the project: RecursiveDir + file name (the csproj makes RecursiveDir visible).
        private static string RelativePath(string path, AnalyzerConfigOptions options)
        {
            string fileName = Path.GetFileName(path);
            if (options.TryGetValue("build_metadata.AdditionalFiles.RecursiveDir", out string dir) && dir != null)
            {
                dir = dir.Trim().Replace('\\', '/').TrimStart('/');
                if (dir.StartsWith("./", StringComparison.Ordinal))
                {
                    dir = dir.Substring(2);
                }
                if (dir.Length > 0 && !dir.EndsWith("/", StringComparison.Ordinal))
                {
                    dir += "/";
                }
                return dir + fileName;
            }
            if ((options.TryGetValue("build_property.MSBuildProjectDirectory", out string projectDir)
                    || options.TryGetValue("build_property.ProjectDir", out projectDir))
                && !string.IsNullOrEmpty(projectDir))
            {
                string full = Path.GetFullPath(path).Replace('\\', '/');
                string prefix = Path.GetFullPath(projectDir).Replace('\\', '/').TrimEnd('/') + "/";
                if (full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    return full.Substring(prefix.Length);
                }
            }
            return fileName;
        }

        private static string HintName(string relativePath)
        {
            var hint = new StringBuilder();
            foreach (char c in relativePath)
            {
                hint.Append(char.IsLetterOrDigit(c) || c == '.' || c == '_' ? c : '_');
            }
            return hint + ".g.cs";
        }

        private static string Emit(string className, string uri, List<(string Name, string Type)> fields)
        {
            int dot = className.LastIndexOf('.');
            string ns = dot > 0 ? className.Substring(0, dot) : null;
            string name = className.Substring(dot + 1);
            string indent = ns != null ? "    " : "";

            var code = new StringBuilder();
            code.AppendLine("// <auto-generated>XAML build step (stand-in for Silverlight's XAML compiler).</auto-generated>");
            code.AppendLine("#pragma warning disable");
            code.AppendLine("#nullable disable");
            if (ns != null)
            {
                code.AppendLine("namespace " + ns);
                code.AppendLine("{");
            }
            code.AppendLine(indent + "partial class " + name);
            code.AppendLine(indent + "{");
            foreach (var field in fields)
            {
                code.AppendLine(indent + "    internal " + field.Type + " " + Identifier(field.Name) + ";");
            }
            code.AppendLine(indent + "    private bool _contentLoaded;");
            code.AppendLine();
            code.AppendLine(indent + "    /// <summary>Loads the view's XAML into this instance once, then fills the named fields.</summary>");
            code.AppendLine(indent + "    [global::System.Diagnostics.DebuggerNonUserCode]");
            code.AppendLine(indent + "    public void InitializeComponent()");
            code.AppendLine(indent + "    {");
            code.AppendLine(indent + "        if (_contentLoaded)");
            code.AppendLine(indent + "        {");
            code.AppendLine(indent + "            return;");
            code.AppendLine(indent + "        }");
            code.AppendLine(indent + "        _contentLoaded = true;");
            code.AppendLine(indent + "        global::System.Windows.Application.LoadComponent(this, new global::System.Uri(" + Literal(uri)
                + ", global::System.UriKind.Relative));");
            foreach (var field in fields)
            {
                code.AppendLine(indent + "        this." + Identifier(field.Name) + " = (" + field.Type + ")this.FindName(" + Literal(field.Name) + ");");
            }
            code.AppendLine(indent + "    }");
            code.AppendLine(indent + "}");
            if (ns != null)
            {
                code.AppendLine("}");
            }
            return code.ToString();
        }

        private static string Identifier(string name)
        {
            return SyntaxFacts.GetKeywordKind(name) != SyntaxKind.None ? "@" + name : name;
        }

        private static string Literal(string value)
        {
            return SymbolDisplay.FormatLiteral(value, true);
        }

        private static Location At(string path, XElement element)
        {
            var info = (IXmlLineInfo)element;
            return info.HasLineInfo() ? At(path, info.LineNumber, info.LinePosition) : Location.None;
        }

        private static Location At(string path, int line, int column)
        {
            var position = new LinePosition(Math.Max(0, line - 1), Math.Max(0, column - 1));
            return Location.Create(path, default(TextSpan), new LinePositionSpan(position, position));
        }
    }
}
