#!/usr/bin/env python3
# Stand-in for the game's hot-update server: serves version.txt and the config bundle from stubs/update-server/
# for any path that ends in those names, on 127.0.0.1 and the port given on the command line (8080 by default).
import http.server
import os
import sys

ROOT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "update-server")


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        name = self.path.split("?")[0].rstrip("/").rsplit("/", 1)[-1]
        path = os.path.join(ROOT, name)
        if name not in ("version.txt", "config") or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
    http.server.HTTPServer(("127.0.0.1", port), Handler).serve_forever()
