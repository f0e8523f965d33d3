#!/usr/bin/env python3
"""Stand-in for RalraRio's update web server and TCP log server, both on 127.0.0.1.

Web (port 18080): GET /software/?csv=1&product=P answers "link,product,version" of the
newest release of P in releases.csv beside this file; GET /software/releasenote.php?ver='V'&product='P'
answers the note of release V of P. Log (port 54377): prints each piece of text it receives.
Start: python3 stubs/servers.py"""
import csv, http.server, os, socketserver, threading, urllib.parse

WEB_PORT, LOG_PORT = 18080, 54377
RELEASES = os.path.join(os.path.dirname(os.path.abspath(__file__)), "releases.csv")


def releases(product):
    with open(RELEASES, newline="") as f:
        return [r for r in csv.DictReader(f) if r["product"] == product]


def version_key(release):
    return [int(part) for part in release["version"].split(".")]


class Web(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        query = {k: v[0].strip("'") for k, v in urllib.parse.parse_qs(url.query).items()}
        found = releases(query.get("product", ""))
        if url.path == "/software/":
            newest = max(found, key=version_key, default=None)
            text = "%s,%s,%s\n" % (newest["link"], newest["product"], newest["version"]) if newest else ""
        elif url.path == "/software/releasenote.php":
            text = "".join(r["note"] for r in found if r["version"] == query.get("ver"))
        else:
            self.send_error(404)
            return
        body = text.encode("ascii", "replace")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


class Log(socketserver.BaseRequestHandler):
    def handle(self):
        while True:
            data = self.request.recv(4096)
            if not data:
                break
            print(data.decode("ascii", "replace"), flush=True)


if __name__ == "__main__":
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    log = socketserver.ThreadingTCPServer(("127.0.0.1", LOG_PORT), Log)
    threading.Thread(target=log.serve_forever, daemon=True).start()
    print("web on 127.0.0.1:%d, log on 127.0.0.1:%d" % (WEB_PORT, LOG_PORT), flush=True)
    http.server.ThreadingHTTPServer(("127.0.0.1", WEB_PORT), Web).serve_forever()
