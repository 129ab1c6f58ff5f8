// Runs npm's s3rver for S3Uploader, with one addition: the AWS SDK for .NET sends uploads in the
// aws-chunked encoding (signed chunks, optional checksum trailer), which s3rver stores as is, so
// such bodies are decoded to their payload before s3rver reads them.
//   node run.js --directory DIR --address 127.0.0.1 --port 4568 --bucket example-media-bucket
const { Readable } = require('stream');
const S3rver = require('s3rver');

const args = {};
for (let i = 2; i < process.argv.length; i += 2) args[process.argv[i].replace(/^--/, '')] = process.argv[i + 1];

function decodeChunks(raw) {
  const parts = [];
  let at = 0;
  for (;;) {
    const lineEnd = raw.indexOf('\r\n', at);
    const size = parseInt(raw.toString('ascii', at, lineEnd).split(';')[0], 16);
    if (!size) return Buffer.concat(parts);
    parts.push(raw.subarray(lineEnd + 2, lineEnd + 2 + size));
    at = lineEnd + 2 + size + 2;
  }
}

const server = new S3rver({
  directory: args.directory,
  address: args.address || '127.0.0.1',
  port: Number(args.port || 4568),
  silent: true,
  allowMismatchedSignatures: true,
  configureBuckets: [{ name: args.bucket || 'example-media-bucket' }],
});

server.middleware.unshift(async (ctx, next) => {
  if ((ctx.get('x-amz-content-sha256') || '').startsWith('STREAMING-')) {
    const chunks = [];
    for await (const chunk of ctx.req) chunks.push(chunk);
    const body = decodeChunks(Buffer.concat(chunks));
    ctx.request.req.headers['content-length'] = String(body.length);
    ctx.req = Readable.from([body]);
  }
  await next();
});

server.run().then(({ address, port }) => console.log(`s3rver listening on ${address}:${port}`));
