/*
 * Computes audience and question statistics for one project and turns them into CSV downloads.
 * GetMetrics runs several counting queries through Db and loads the project's non-moderator
 * questions into memory, which gives the per-user counts and a per-minute timeline. GetCsvBytes
 * calls it and writes a totals row followed by a timeline table. TimeWatchedReport instead runs
 * raw SQL through Sql.ExecuteReader to build one row per viewing cookie. Every CSV is built in a
 * MemoryStream and returned as a byte array.
 */
using FenveDex.Core.Reports;
using FenveDex.Core.Utility;
using CsvHelper;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenveDex.Core.Dto;

namespace FenveDex.Core.Services
{
    public class ProjectMetricService
    {
        // ===============================================================
        // Class Methods
        // ===============================================================

        // ---------------------------------------------------------------
        // Constructors
        //

        private Db db;

        public ProjectMetricService(Db db)
        {
            this.db = db;
        }

        public async Task<ProjectMetric> GetMetrics(int projectId)
        {
            ProjectMetric metrics = new ProjectMetric();

            // Only rows of type InitialView are counted, so each one stands for one opening of the
            // project and not for later rows from the same viewer.
            metrics.Views = await db.ProjectViews.Where(p => p.ProjectId == projectId && p.ViewType == ProjectViewType.InitialView).CountAsync();
            // Uses the same filter as Views but counts distinct CookieId values, so one browser
            // that opens the project three times adds 3 to Views and 1 to UniqueViews.
            metrics.UniqueViews = await db.ProjectViews.Where(p => p.ProjectId == projectId && p.ViewType == ProjectViewType.InitialView).Select(v => v.CookieId).Distinct().CountAsync();
            // Moderators are left out here and in the question figures below, so staff activity
            // does not raise the audience numbers.
            metrics.NicknameRegistrations = await db.ProjectUsers.Where(u => u.ProjectId == projectId && u.IsModerator == false).CountAsync();

            // The questions are loaded once, so the distinct-asker count, the total and the
            // timeline all come from the same list without further queries.
            List<Question> questions = await db.Questions.Where(q => q.ProjectId == projectId && !q.User.IsModerator).ToListAsync();
            metrics.AskedAQuestion = questions.Select(q => q.UserId).Distinct().Count();
            metrics.TotalQuestions = questions.Count();

            // Each Added time is rebuilt without seconds, so questions at 10:15:03 and 10:15:42
            // share the 10:15:00 bucket with a count of 2. Minutes with no questions get no entry,
            // and the buckets are sorted by time before the dictionary is built.
            metrics.QuestionTimeLine = questions.Select(q => new { Added = new DateTime(q.Added.Year,q.Added.Month,q.Added.Day,q.Added.Hour, q.Added.Minute,0) }).GroupBy(q => q.Added).Select(group => new { Added = group.Key, Count = group.Count() }).OrderBy(x=> x.Added).ToDictionary(q => q.Added, q => q.Count);
#pragma warning disable CS8604 // Possible null reference argument.

            return metrics;
        }

        // Old CSV
        public async Task<byte[]> GetCsvBytes(int projectId)
        {
            ProjectMetric metrics = await GetMetrics(projectId);

            byte[] csvBytes = null;

            using (var memoryStream = new MemoryStream())
            using (var streamWriter = new StreamWriter(memoryStream))
            using (var csvWriter = new CsvWriter(streamWriter, CultureInfo.CurrentCulture))
            {
                // WriteRecords on a one-element array writes a header from the anonymous type's
                // property names, then a single row of totals in the listed order.
                csvWriter.WriteRecords(new[]
                {
                    new
                    {
                        metrics.Views,
                        metrics.UniqueViews,
                        metrics.NicknameRegistrations,
                        metrics.NicknameRegistrationsPercentage,
                        metrics.AskedAQuestion,
                        metrics.AskedAQuestionPercentage,
                        metrics.TotalQuestions,
                        metrics.TotalQuestionsPercentage
                    }
                });
                // Ends the totals block so the timeline starts on its own lines, under its own
                // two-column header.
                csvWriter.NextRecord();
                csvWriter.WriteField("QuestionTime");
                csvWriter.WriteField("Questions");
                csvWriter.NextRecord();
                foreach (var entry in metrics.QuestionTimeLine)
                {
                    csvWriter.WriteField(entry.Key);
                    csvWriter.WriteField(entry.Value);
                    csvWriter.NextRecord();
                }
                // StreamWriter buffers its output, so without this flush the last rows may not
                // reach memoryStream before ToArray copies it.
                streamWriter.Flush();

                memoryStream.Position = 0;

                csvBytes = memoryStream.ToArray();
            }

            return csvBytes;
        }

        public byte[] TimeWatchedReport(int projectId)
        {
            List<TimeWatchedValue> results = new List<TimeWatchedValue>();

            // Each row the query returns becomes one TimeWatchedValue, and the property order of
            // TimeWatchedValue then sets the CSV column order.
            Sql.ExecuteReader((rs) =>
            {
                TimeWatchedValue result = new TimeWatchedValue()
                {
                    ViewCookie = rs.GetStringSafe("ViewCookie"),
                    UserKey = rs.GetStringSafe("UserKey"),
                    FirstSeen = rs.GetDateTimeOffset("FirstSeen"),
                    LastSeen = rs.GetDateTimeOffset("LastSeen"),
                    WatchedMinutes = rs.GetInt32("WatchedMinutes"),
                    IPAddress = rs.GetStringSafe("IPAddress"),
                    Email = rs.GetStringSafe("Email"),
                    FullName = rs.GetStringSafe("FullName"),
                    LastKnownIPAddress = rs.GetStringSafe("LastKnownIPAddress")
                };

                // The inner query groups this project's views by CookieId. For each cookie it
                // takes the first and last view times, the highest ProjectUserKey and IP seen, and
                // the count of rows with ViewType 1 as WatchedMinutes. The LEFT JOIN keeps cookies
                // that match no ProjectUser, leaving their Email, FullName and LastKnownIPAddress
                // empty.
                results.Add(result);
            }, @"
                SELECT a.ViewCookie, a.UserKey, a.FirstSeen, a.LastSeen, a.WatchedMinutes, a.IPAddress, pu.Email, pu.FullName, pu.IPAddress LastKnownIPAddress
                FROM 
	                (SELECT ProjectId, CookieId ViewCookie, MAX(ProjectUserKey) UserKey, Min(Time) FirstSeen, Max(Time) LastSeen, SUM(CASE WHEN ViewType = 1 THEN 1 ELSE 0 END)  WatchedMinutes, MAX(IPAddress) IPAddress
	                FROM ProjectViews
	                WHERE ProjectId = {0}
	                GROUP BY CookieId) a
                LEFT JOIN ProjectUsers pu ON a.UserKey = pu.Key
                ORDER BY UserKey;",
                projectId);

            byte[] csvBytes = null;

            using (var memoryStream = new MemoryStream())
            using (var streamWriter = new StreamWriter(memoryStream))
            using (var csvWriter = new CsvWriter(streamWriter, CultureInfo.CurrentCulture))
            {
                // CultureInfo.CurrentCulture sets the delimiter and the format of dates and
                // numbers, so the file layout follows the server's culture.
                csvWriter.WriteRecords(results);
                streamWriter.Flush();

                memoryStream.Position = 0;

                csvBytes = memoryStream.ToArray();
            }

            return csvBytes;
        }
    }
}
