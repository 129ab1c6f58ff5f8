/*
 * Builds streaming configuration XML for a project, one document per server, and can pack those
 * documents into a zip with per-user QR code images. Each document starts from the stream template
 * file. For every user on that server, AddUserXml fills two text templates and appends the results
 * into the Transcode section. GenerateZip repeats that loop and also writes three QR PNGs per
 * user. Their zip paths come from the same QRFilePath setting the XML uses to reference them.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using QRCoder;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace FenveDex.Core.Services
{
    public class XmlGenerator
    {
        // ===============================================================
        // Properties
        // ===============================================================
        private Settings settings;
        private Db db;
        /// <summary>
        /// Captured when the object is created. Settings paths are appended by plain concatenation,
        /// so they must begin with a path separator.
        /// </summary>
        private string contentRootPath = Environment.CurrentDirectory;

        public XmlGenerator(Db db, IOptions<Settings> settings)
        {
            this.db = db;
            this.settings = settings.Value;
        }

        public List<string> Generate(int projectId)
        {
            string xmlSection1Template = File.ReadAllText(contentRootPath + settings.XmlSection1TemplatePath);
            string xmlSection2Template = File.ReadAllText(contentRootPath + settings.XmlSection2TemplatePath);

            // First throws when no project has this id.
            Project project = db.Projects.First(p => p.ProjectId == projectId);

            List<string> results = new List<string>();

            // Servers are numbered from 1 to RequiredServers, so a RequiredServers of 0 gives an
            // empty list.
            for (int i = 1; i <= project.RequiredServers; i++)
            {
                // Reloaded on every pass so each server's document starts from a clean template.
                XElement streamXml = XElement.Load(contentRootPath + settings.XmlStreamTemplatePath);

                // Users are ordered by GPU, so their entries appear in that order in the server's
                // document.
                IEnumerable<ProjectUser> users = db.ProjectUsers.Where(u => u.Server == i && u.ProjectId == projectId).OrderBy(u => u.GPU);

                foreach (ProjectUser user in users)
                {
                    this.AddUserXml(project, xmlSection1Template, xmlSection2Template, streamXml, user);
                }

                results.Add(streamXml.ToString());
            }

            return results;
        }

        public byte[] GenerateZip(int projectId)
        {
            Project project = db.Projects.First(p => p.ProjectId == projectId);

            string xmlSection1Template = File.ReadAllText(contentRootPath + settings.XmlSection1TemplatePath);
            string xmlSection2Template = File.ReadAllText(contentRootPath + settings.XmlSection2TemplatePath);

            using (MemoryStream resultMemoryStream = new MemoryStream())
            {
                // leaveOpen is true so resultMemoryStream survives the archive's disposal. The
                // archive writes its central directory when disposed, which is why ToArray comes
                // after this block ends.
                using (ZipArchive zip = new ZipArchive(resultMemoryStream, ZipArchiveMode.Create, true))
                {
                    for (int i = 1; i <= project.RequiredServers; i++)
                    {
                        XElement streamXml = XElement.Load(contentRootPath + settings.XmlStreamTemplatePath);

                        IEnumerable<ProjectUser> users = db.ProjectUsers.Where(u => u.Server == i && u.ProjectId == projectId).OrderBy(u => u.GPU);

                        foreach (ProjectUser user in users)
                        {
                            this.AddUserXml(project, xmlSection1Template, xmlSection2Template, streamXml, user);

                            // The QR payload is the user's full name and key separated by a space,
                            // at error correction level Q.
                            PngByteQRCode qrCode = new PngByteQRCode(new QRCodeGenerator().CreateQrCode(user.FullName + " " + user.Key, QRCodeGenerator.ECCLevel.Q, true, true));
                            // Writes one PNG per resolution, each using the project's own module
                            // size for that resolution.
                            qrCode.AddQRPngToZip("1080", project.QRPixels1080, zip, i, user, settings);
                            qrCode.AddQRPngToZip("720", project.QRPixels720, zip, i, user, settings);
                            qrCode.AddQRPngToZip("480", project.QRPixels480, zip, i, user, settings);
                        }

                        // The XML entry is written after the user loop because streamXml is
                        // complete only then. Its name joins the formatted server folder and XML
                        // file name settings.
                        using (Stream entryStream = zip.CreateEntry(string.Format(settings.ZipFolderFileName, i) + string.Format(settings.ZipXmlFileName, i), CompressionLevel.Fastest).Open())
                        {
                            byte[] entryBytes = Encoding.UTF8.GetBytes(streamXml.ToString());
                            entryStream.Write(entryBytes);
                        }
                    }
                }

                return resultMemoryStream.ToArray();
            }
        }

        private void AddUserXml(Project project, string template1, string template2, XElement streamXml, ProjectUser user) 
        {
            // Fills template1 placeholders 0 to 9 in order: key, GPU, the three QR paths, opacity,
            // X, Y, the two alignments joined as "H,V", and AAC or Opus by Use720AAC. Literal
            // braces in the template must be doubled for String.Format.
            string section1 = String.Format(template1,
                                            user.Key,
                                            user.GPU,
                                            String.Format(settings.QRFilePath, user.Key, "1080"),
                                            String.Format(settings.QRFilePath, user.Key, "720"),
                                            String.Format(settings.QRFilePath, user.Key, "480"),
                                            project.XMLEncodingOpacity,
                                            project.XMLEncodingLocationX,
                                            project.XMLEncodingLocationY,
                                            project.XMLEncodingLocationAlignH + "," + project.XMLEncodingLocationAlignV,
                                            project.Use720AAC ? "AAC" : "Opus");

            // Only the Encode children of the parsed section are copied in. Element returns null
            // when Transcode or Encodes is missing from the stream template, which ends in a
            // NullReferenceException.
            streamXml.Element("Transcode").Element("Encodes").Add(XElement.Parse(section1).Elements("Encode"));

            string section2 = String.Format(template2, user.Key);

            // section2 is added as a whole element, unlike section1.
            streamXml.Element("Transcode").Element("StreamNameGroups").Add(XElement.Parse(section2));
        }
    }

    internal static class PngByteQRCodeExtension
    {
        public static void AddQRPngToZip(this PngByteQRCode qrCode,
            string name,
            int blockSize,
            ZipArchive archive,
            int server,
            ProjectUser user,
            Settings settings)
        {
            // blockSize is the pixel size of each QR module, so larger values give larger images.
            // The colours are opaque black on opaque white, with a quiet zone drawn.
            byte[] qrResult = qrCode.GetGraphic(blockSize, new byte[] { 0, 0, 0, 255 }, new byte[] { 255, 255, 255, 255 }, true);

            // The entry path uses the same QRFilePath format as the XML, so the paths written into
            // section1 match the images stored under each server's folder.
            using (Stream entryStream = archive.CreateEntry(
                String.Format(settings.ZipFolderFileName, server) + String.Format(settings.QRFilePath, user.Key, name), 
                CompressionLevel.Fastest).Open())
            {
                entryStream.Write(qrResult);
            }
        }
    }
}
