/*
 * Checks that FileScriptParser.SaveConfig and LoadConfig round-trip its settings and that a
 * missing file or folder is handled. FillSections gives every field a distinct value, so a section
 * that is swapped, dropped or left at its default shows up as a mismatch. The round-trip test
 * saves to a random temp .pfd file, loads it into a new parser and compares, deleting the file in
 * finally.
 */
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
                // Sections may be structs, so GetValue returns a boxed copy; the fields are set on
                // that copy and written back by section.SetValue, without which the parser would
                // keep its old values.
                object value = section.GetValue(parser);
                foreach (FieldInfo field in section.FieldType.GetFields())
                {
                    // Floats get n + 0.1 (n = 3 gives 3.1); other fields get n % 100 + 1, which
                    // stays in 1..100 so it fits a byte and is never zero (n = 150 gives 51).
                    object v = field.FieldType == typeof(float) || field.FieldType == typeof(double)
                        ? Convert.ChangeType(n + 0.1, field.FieldType)
                        : Convert.ChangeType(n % 100 + 1, field.FieldType);
                    field.SetValue(value, v);
                    n++;
                }
                section.SetValue(parser, value);
            }
            // ParamClassDef holds its settings in properties, which the field loop above does not
            // reach, so they are filled here from the same counter.
            foreach (PropertyInfo property in typeof(ParamClassDef).GetProperties())
                property.SetValue(parser.m_paramClass, (byte)(n++ % 100 + 1));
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
                // The ParamClassDef field is skipped here and compared property by property below.
                foreach (FieldInfo section in typeof(FileScriptParser).GetFields())
                    if (section.FieldType != typeof(ParamClassDef))
                        Assert.Equal(section.GetValue(saved), section.GetValue(loaded));
                foreach (PropertyInfo property in typeof(ParamClassDef).GetProperties())
                    Assert.Equal(property.GetValue(saved.m_paramClass), property.GetValue(loaded.m_paramClass));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void MissingFileLeavesNoSavedChoice()
        {
            // the parser is reused, as MainWindow reuses commonConfigSetting: the file it saved
            // before must not come back as the missing file's values
            FileScriptParser parser = new FileScriptParser();
            parser.m_i16SensorMode = 1;
            parser.m_paramClass.LcpDa = 63;
            string file = TempFile();
            try
            {
                Assert.Equal(0, parser.SaveConfig(file));
                parser.LoadConfig(file);
                Assert.Equal(1, parser.m_i16SensorMode);
            }
            finally
            {
                File.Delete(file);
            }
            // The random folder does not exist, so neither does the file; the load must reset the
            // values to -1 and 0 rather than keep those saved above.
            parser.LoadConfig(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "FTClosedConfig.pfd"));
            Assert.Equal(-1, parser.m_i16SensorMode);
            Assert.Equal(0, parser.m_paramClass.LcpDa);
        }

        [Fact]
        public void SaveIntoMissingFolderReportsFailure()
        {
            // Window_Closing remembers the file as CurrentConfig only when the save returns 0
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "FTClosedConfig.pfd");
            // The folder does not exist, so the save must return non-zero and write nothing.
            Assert.NotEqual(0, new FileScriptParser().SaveConfig(file));
            Assert.False(File.Exists(file));
        }
    }
}
