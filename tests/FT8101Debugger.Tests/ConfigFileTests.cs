using System;
using System.IO;
using System.Reflection;
using FT8101Debugger;
using Xunit;

namespace FT8101Debugger.Tests
{
    public class ConfigFileTests
    {
        private static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pfd");
        }

        // gives every field of every section its own non-zero value
        private static void FillSections(FileScriptParser parser)
        {
            int n = 1;
            foreach (FieldInfo section in typeof(FileScriptParser).GetFields())
            {
                if (section.FieldType.IsPrimitive)
                    continue;
                object value = section.GetValue(parser);
                foreach (FieldInfo field in section.FieldType.GetFields())
                {
                    object v = field.FieldType == typeof(float) || field.FieldType == typeof(double)
                        ? Convert.ChangeType(n + 0.1, field.FieldType)
                        : Convert.ChangeType(n % 100 + 1, field.FieldType);
                    field.SetValue(value, v);
                    n++;
                }
                section.SetValue(parser, value);
            }
        }

        [Fact]
        public void SavedConfigLoadsBackEverySection()
        {
            FileScriptParser saved = new FileScriptParser();
            FillSections(saved);
            saved.m_i16SensorMode = 2;
            saved.m_byCircuitType = 3;
            saved.m_byLogEn = 1;
            string file = TempFile();
            try
            {
                Assert.Equal(0, saved.SaveConfig(file));

                FileScriptParser loaded = new FileScriptParser();
                loaded.LoadConfig(file);

                Assert.Equal(2, loaded.m_i16SensorMode);
                Assert.Equal(3, loaded.m_byCircuitType);
                Assert.Equal(1, loaded.m_byLogEn);
                foreach (FieldInfo section in typeof(FileScriptParser).GetFields())
                    Assert.Equal(section.GetValue(saved), section.GetValue(loaded));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void MissingFileLeavesNoSavedChoice()
        {
            FileScriptParser parser = new FileScriptParser();
            parser.LoadConfig(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "FTClosedConfig.pfd"));
            Assert.Equal(-1, parser.m_i16SensorMode);
        }

        [Fact]
        public void SaveIntoMissingFolderReportsFailure()
        {
            // Window_Closing remembers the file as CurrentConfig only when the save returns 0
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "FTClosedConfig.pfd");
            Assert.NotEqual(0, new FileScriptParser().SaveConfig(file));
            Assert.False(File.Exists(file));
        }
    }
}
