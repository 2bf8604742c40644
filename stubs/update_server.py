#!/usr/bin/env python3
"""Stand-in for the vendor's update and licence site (http://support2.belsano.example/), which can't be had here.

Serves the files of a folder over HTTP on 127.0.0.1, both to proxy requests (the whole URL in the request line, as
WebClient sends them to the proxy named in program.ini under [Internet] proxyname) and to plain ones. The URL's path
names the file; names match without regard to case, as on the vendor's Windows server. Licence files (/license/...)
are always refused: this stands in for a licence server too. The statistics, register and update pages (.asp) answer
with an empty page. Every request line is printed.

    python3 stubs/update_server.py [PORT] [FOLDER]     (defaults: 8123 and stubs/update-site)
"""
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit

FOLDER = os.path.join(os.path.dirname(os.path.abspath(__file__)), "update-site")


def find(folder, path):
    """The file under folder that the URL path names, matched without regard to case; None when there is none."""
    for part in [p for p in unquote(path).split("/") if p]:
        if part in (".", "..") or not os.path.isdir(folder):
            return None
        names = {name.lower(): name for name in os.listdir(folder)}
        if part.lower() not in names:
            return None
        folder = os.path.join(folder, names[part.lower()])
    return folder if os.path.isfile(folder) else None


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        print(self.requestline, flush=True)
        path = urlsplit(self.path).path
        if path.lower().startswith("/license/"):
            self.answer(404, b"")
        elif path.lower().endswith(".asp"):
            self.answer(200, b"")
        else:
            found = find(self.server.folder, path)
            if found is None:
                self.answer(404, b"")
            else:
                with open(found, "rb") as f:
                    self.answer(200, f.read())

    def answer(self, code, body):
        self.send_response(code)
        self.send_header("Content-Type", "application/octet-stream")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8123
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    server.folder = sys.argv[2] if len(sys.argv) > 2 else FOLDER
    print(f"update site stand-in on http://127.0.0.1:{server.server_port}/ serving {server.folder}", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
