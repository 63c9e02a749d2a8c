/*
 * Writes a synthetic binary data file, opens it with CAppFile.OpenFile, and checks the grouting
 * results and the starting point. MakeIeth lays the file out in memory and then back-fills an
 * offset table with each section's start. StartGrouting must run before OpenFile, since it
 * replaces the static App.FileProject with the grouting settings and registers code-page
 * encodings. The first test marks a point, computes its level, saves to the same path and reopens
 * into a fresh CAppFile to show the marks persist. The second test leaves the first point out of
 * the file.
 */
using System;
using System.IO;
using System.Text;
using OBDATEC.Info;
using Xunit;

namespace OBDATEC.Tests
{
    [Collection("App")]
    public class CoreFileTests
    {
        // A data file in the layout OpenFile reads: header, project, sample and channel
        // parameters (integral 1), then each point's hammers as a decaying 10 kHz sine sampled
        // every 2 us; the point numbered skip (line * points + point) is left untested.
        static byte[] MakeIeth(int lines, int points, int hammers, int sampleLen, int skip = -1)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            Action<string, int> text = (s, len) =>
            {
                // The text is ASCII, zero-padded to len bytes; a string longer than len makes
                // CopyTo throw.
                byte[] b = new byte[len];
                Encoding.ASCII.GetBytes(s).CopyTo(b, 0);
                w.Write(b);
            };
            text("IXREMEX-IET-5.0.0-20261201", 40);
            // These 20 zero bytes at offset 40 reserve the five-int offset table that is filled in
            // at the end.
            w.Write(new byte[20]);
            int[] pos = new int[5];
            pos[0] = (int)ms.Position;
            text("GCXX", 404);
            w.Write(lines); w.Write(points); w.Write(100); w.Write(100);
            text("", 100); text("2026-12-01", 10); text("10:00:00", 8); text("", 300);
            text("2026-11-01", 10);
            w.Write(10f); w.Write(50); w.Write(60);             // duct length, depth, diameter
            pos[1] = (int)ms.Position;
            text("SYCS", 4);
            w.Write(0); w.Write(1); w.Write((byte)0); w.Write(2f); w.Write(sampleLen);
            w.Write(0); w.Write(0); w.Write(1); w.Write(new byte[3]);
            w.Write(0); w.Write(100); w.Write(0); w.Write(300); w.Write(4000); w.Write(0);
            w.Write((byte)0);
            pos[2] = (int)ms.Position;
            text("TDCS", 4);
            w.Write(1); w.Write(0); w.Write(new byte[6]); w.Write((byte)1); w.Write(new byte[64]);
            pos[3] = (int)ms.Position;
            text("SYSJ", 4);
            // The point count drops by one when a point is skipped, so it matches the number of
            // records written below.
            w.Write(lines * points - (skip < 0 ? 0 : 1)); w.Write(new byte[64]);
            for (int i = 0; i < lines; i++)
            {
                for (int j = 0; j < points; j++)
                {
                    if (i * points + j == skip) continue;
                    // Each point record holds the hammer count, the 1-based line and point numbers
                    // and 140 zero bytes, then hammers × sampleLen floats.
                    w.Write(hammers); w.Write(i + 1); w.Write(j + 1); w.Write(new byte[12 + 128]);
                    for (int h = 0; h < hammers * sampleLen; h++)
                    {
                        // k restarts at every hammer, so all hammers of a point hold the same
                        // wave, decaying with a time constant of 60 samples.
                        int k = h % sampleLen;
                        w.Write((float)(Math.Exp(-k / 60.0) * Math.Sin(2 * Math.PI * 0.02 * k)));
                    }
                }
            }
            pos[4] = (int)ms.Position;
            // Returns to offset 40, right after the 40-byte version text, to write pos[0] to
            // pos[4] over the reserved zeros. ToArray below still returns the whole stream.
            ms.Position = 40;
            foreach (int p in pos)
            {
                w.Write(p);
            }
            return ms.ToArray();
        }

        // The grouting type, as the program's start sets it.
        static void StartGrouting()
        {
            // On .NET Core, non-Unicode code pages are available only after this provider is
            // registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            App.FileProject = new CFileProject { softType = SoftType.Thickness, fileSuffixName = "IETH" };
            App.FileProject.Equepment.Add("IXREMEX-IET(C)");
            App.FileProject.Level.AddRange(new[] { "Ⅰ级", "Ⅱ级", "Ⅲ级", "Ⅳ级" });
        }

        [Fact]
        public void GroutingAnalysis_SavedAndOpenedAgain_KeepsDirectionLevelsAndHammer()
        {
            StartGrouting();
            // Uses a unique temp name ending in the IETH suffix that StartGrouting sets.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".IETH");
            File.WriteAllBytes(path, MakeIeth(3, 2, 2, 256));
            App.AppFile = new CAppFile();
            Assert.True(App.AppFile.OpenFile(path));
            // Integral is the first int written in the TDCS section, which MakeIeth sets to 1.
            Assert.Equal(1, App.AppFile.chanPara.Channel[0].Integral);

            // Y direction; point (2,2) on its second hammer marked a minor defect, as its menu does.
            App.AppFile.Direction = 1;
            App.AppFile.LastLine = 1;
            App.AppFile.LastPoint = 1;
            DataOperate marked = App.AppFile.operate[1, 1];
            marked.CurIndex = 1;
            marked.SuspiciousPointStatus = 2;
            marked.AnalyIndex = marked.CurIndex;
            marked.bAnaly = true;
            App.AppFile.SetTestInfoResult(false);
            Assert.Equal(1, marked.GroutingLevel);        // 1 - 100 * 0.01 / 10 = 90 %
            App.AppFile.LastLine = 0;
            App.AppFile.LastPoint = 0;
            Assert.True(App.AppFile.SaveFile(path, true));

            App.AppFile = new CAppFile();
            Assert.True(App.AppFile.OpenFile(path));
            // The file is deleted right after opening, so a failing assertion below does not leave
            // it behind.
            File.Delete(path);
            Assert.Equal(1, App.AppFile.Direction);
            Assert.Equal(1, App.AppFile.operate[1, 1].GroutingLevel);
            // The mark reaches operate[0,1], which shares the marked point's second index, but not
            // operate[1,0], which shares its first.
            Assert.Equal(1, App.AppFile.operate[0, 1].GroutingLevel);
            Assert.Equal(0, App.AppFile.operate[1, 0].GroutingLevel);
            Assert.Equal(1, App.AppFile.operate[1, 1].AnalyIndex);
        }

        [Fact]
        public void GroutingFile_WithFirstPointUntested_OpensOnItsTestedPoint()
        {
            StartGrouting();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".IETH");
            File.WriteAllBytes(path, MakeIeth(1, 2, 1, 256, 0));
            App.AppFile = new CAppFile();
            bool opened = App.AppFile.OpenFile(path);
            File.Delete(path);
            Assert.True(opened);
            Assert.Null(App.AppFile.operate[0, 0]);
            // LastPoint 1 is the second point, the only one in the file.
            Assert.Equal(1, App.AppFile.LastPoint);
        }
    }
}
