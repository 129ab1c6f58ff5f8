/*
 * Uploads a posted form file to an S3 bucket with public-read access. A single static client is
 * built on the first call and reused afterwards; it is built from configuration when a service URL
 * is set. Bucket and key fall back to fixed defaults when they are omitted.
 */
using Amazon;
using Amazon.S3;
using Amazon.S3.Transfer;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using FenveDex.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace FenveDex.Core.Services
{
    public class S3Uploader
    {
        
        private static IAmazonS3 s3Client;
        private static readonly RegionEndpoint bucketRegion = RegionEndpoint.EUCentral1;

        public static async Task UploadFileAsync(IFormFile file, string? bucketName = null, string? keyName = null)
        {
            // S3:ServiceUrl points the uploader at an S3-compatible server (path-style), with that
            // server's S3:AccessKey and S3:SecretKey; unset means AWS.
            var serviceUrl = Env.Config?["S3:ServiceUrl"];
            // With ??= the client is built once per process, so later changes to the S3 settings
            // have no effect until the process restarts.
            s3Client ??= string.IsNullOrEmpty(serviceUrl)
                ? new AmazonS3Client("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY", bucketRegion)
                : new AmazonS3Client(Env.Config["S3:AccessKey"], Env.Config["S3:SecretKey"], new AmazonS3Config { ServiceURL = serviceUrl, ForcePathStyle = true });
            if(bucketName == null)
                bucketName = "example-media-bucket";
            if(keyName == null)
                keyName = "silver-screen/media/" + file.FileName;

            using (var newMemoryStream = new MemoryStream())
            {
                // The whole file is buffered in memory before the transfer starts.
                file.CopyTo(newMemoryStream);

                var uploadRequest = new TransferUtilityUploadRequest
                {                   
                    InputStream = newMemoryStream,
                    Key = keyName,
                    BucketName = bucketName,
                    CannedACL = S3CannedACL.PublicRead
                };

                using var fileTransferUtility = new TransferUtility(s3Client);
                await fileTransferUtility.UploadAsync(uploadRequest);

            }

        }
    }
}
