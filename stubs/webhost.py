# Stand-in for the vendor's web hosts: a static web host used as the program's HTTP proxy
# (http_proxy=http://127.0.0.1:PORT). GET http://HOST/PATH answers the file ROOT/HOST/PATH, or 404.
# Usage: python3 webhost.py PORT ROOT
import http.server
import os
import sys
import urllib.parse

port, root = int(sys.argv[1]), sys.argv[2]


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        host = url.hostname or self.headers.get("Host", "").split(":")[0]
        path = os.path.join(root, host, url.path.lstrip("/"))
        if not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
