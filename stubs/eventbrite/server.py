#!/usr/bin/env python3
"""Stand-in for EventBrite's v3 API: GET /v3/events/{id}/attendees/ only.

Serves the attendees of each event in a JSON data file, a page at a time, to callers that send
the event's bearer key. The data file maps event ids to {"key": ..., "attendees": [...]}, each
attendee in the API's own shape. A wrong or missing key gets an error body without pagination.

    python3 server.py --port 5002 --data attendees.json [--page-size 50]
"""
import argparse
import json
import re
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

parser = argparse.ArgumentParser()
parser.add_argument("--port", type=int, default=5002)
parser.add_argument("--data", default="attendees.json")
parser.add_argument("--page-size", type=int, default=50)
args = parser.parse_args()


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlparse(self.path)
        match = re.fullmatch(r"/v3/events/([^/]+)/attendees/?", url.path)
        if not match:
            return self.reply(404, {"status_code": 404, "error": "NOT_FOUND", "error_description": "The path you requested does not exist."})
        with open(args.data) as f:
            events = json.load(f)
        event = events.get(match.group(1))
        if event is None:
            return self.reply(404, {"status_code": 404, "error": "NOT_FOUND", "error_description": "The event you requested does not exist."})
        if self.headers.get("Authorization") != "Bearer " + event["key"]:
            return self.reply(401, {"status_code": 401, "error": "INVALID_AUTH", "error_description": "The OAuth token you provided was invalid."})
        attendees = event["attendees"]
        # The continuation token is the index of the page's first attendee.
        continuation = parse_qs(url.query).get("continuation", ["0"])[0]
        if not continuation.isdigit() or int(continuation) > len(attendees):
            return self.reply(400, {"status_code": 400, "error": "BAD_CONTINUATION_TOKEN", "error_description": "The continuation token is invalid."})
        start = int(continuation)
        end = start + args.page_size
        pagination = {
            "object_count": len(attendees),
            "page_number": start // args.page_size + 1,
            "page_size": args.page_size,
            "page_count": max(1, -(-len(attendees) // args.page_size)),
            "has_more_items": end < len(attendees),
        }
        if end < len(attendees):
            pagination["continuation"] = str(end)
        self.reply(200, {"pagination": pagination, "attendees": attendees[start:end]})

    def log_message(self, format, *values):
        pass


ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
