using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using CaldeLix.utils;
using Xunit;

namespace CaldeLix.Tests
{
    public class LabelRepairTests
    {
        // The stub's downloadable template loads through GoodsLabel.Create as the label
        // dialog and the print page read it from label/, with its background picture, and has the
        // items and preview texts the preview and print need.
        [Fact]
        public void StubTemplateLoadsWithItsBackground()
        {
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            var stub = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(stub.FullName, "stubs")))
                stub = stub.Parent;
            Directory.CreateDirectory("label");
            foreach (var f in new[] { "label_001.json", "label_001.png" })
                File.Copy(Path.Combine(stub.FullName, "stubs", "CloudServer", "files", "label", f), Path.Combine("label", f), true);

            GoodsLabel label = GoodsLabel.Create("label//label_001.json");

            Assert.Equal("label//label_001.json", label.fname);
            Assert.Equal(Path.GetFullPath("label/label_001.png"), label.imSrc.LocalPath);
            Assert.Equal(14, label.row * label.col);
            Assert.True(label.width > 0 && label.height > 0 && label.margin.left >= 0);
            Assert.NotEmpty(label.goodsName.context);
            Assert.NotEmpty(label.goodsSellPrice.context);
            Assert.NotNull(label.goodsUnit);
            Assert.Equal(BarCode.BARCODE_EAN_13, BarCode.CheckBarcode(label.goodsBarcode.context));
        }

        // The repair tool's StartupUri names a window compiled into it (else it dies at start).
        [Fact]
        public void RepairToolStartupWindowIsCompiled()
        {
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "002_CaldeLixRepair")))
                root = root.Parent;
            string app = File.ReadAllText(Path.Combine(root.FullName, "002_CaldeLixRepair", "src", "App.xaml"));
            string start = Regex.Match(app, "StartupUri=\"([^\"]+)\"").Groups[1].Value;

            var asm = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "CaldeLixRepair.dll"));
            using var reader = new ResourceReader(asm.GetManifestResourceStream("CaldeLixRepair.g.resources"));
            var keys = reader.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key).ToList();

            Assert.Contains(Path.ChangeExtension(start, ".baml").ToLowerInvariant(), keys);
        }

        // The label barcode's symbology: EAN-8/13 only with a right check digit, else CODE_128.
        [Fact]
        public void BarcodeFormatFollowsCheckDigit()
        {
            Assert.Equal(BarCode.BARCODE_EAN_8, BarCode.CheckBarcode("96385074"));
            Assert.Equal(BarCode.BARCODE_CHECK_NUM_FAIL, BarCode.CheckBarcode("6901234567891"));
            Assert.Equal(BarCode.BARCODE_UNKNOWN, BarCode.CheckBarcode("123457"));
            Assert.Equal(BarCode.BARCODE_NON_SUPPORT, BarCode.CheckBarcode("69012345A"));
        }
    }
}
