// Stand-in for Amazon S3: starts s3rver on 127.0.0.1 with one bucket, adding the one step that
// s3rver lacks and S3 does. A body sent with a streaming signature (x-amz-content-sha256:
// STREAMING-...), as the AWS SDK sends uploads over http, comes framed as aws-chunked data
// ("<size in hex>;chunk-signature=...\r\n<data>\r\n", ending with a chunk of size 0 and optional
// trailers); S3 stores the data alone and drops aws-chunked from the content encoding.
// Usage: node s3server.js <directory> <port> <bucket>
'use strict';

const { Readable } = require('stream');
const S3rver = require('s3rver');

const [directory, port, bucket] = process.argv.slice(2);

async function decodeAwsChunked(req) {
  const parts = [];
  for await (const part of req) parts.push(part);
  const body = Buffer.concat(parts);
  const data = [];
  for (let at = 0; ;) {
    const lineEnd = body.indexOf('\r\n', at);
    const size = parseInt(body.toString('latin1', at, lineEnd), 16);
    if (lineEnd < 0 || !(size > 0)) break;
    data.push(body.subarray(lineEnd + 2, lineEnd + 2 + size));
    at = lineEnd + 2 + size + 2;
  }
  return Buffer.concat(data);
}

const server = new S3rver({
  directory,
  port: Number(port),
  address: '127.0.0.1',
  silent: true,
  configureBuckets: [{ name: bucket, configs: [] }],
});

server.middleware.unshift(async (ctx, next) => {
  if ((ctx.get('x-amz-content-sha256') || '').startsWith('STREAMING-')) {
    ctx.req = Readable.from([await decodeAwsChunked(ctx.req)]);
  }
  await next();
});

const putMetadata = server.store.putMetadata.bind(server.store);
server.store.putMetadata = (bucketName, key, metadata, md5) => {
  const encoding = (metadata['content-encoding'] || '')
    .split(',')
    .map(token => token.trim())
    .filter(token => token && token !== 'aws-chunked')
    .join(',');
  const { 'content-encoding': _, ...rest } = metadata;
  return putMetadata(bucketName, key, encoding ? { ...rest, 'content-encoding': encoding } : rest, md5);
};

server.run().then(address => console.log(`S3 stand-in listening on ${address.address}:${address.port}`));
