# Stand-in for Yahoo!'s quotes service (table.csv), which can't be reached from these machines.
# python3 stubs/ichart.py PORT serves stubs/quotes/<symbol>.csv on 127.0.0.1:PORT; the program
# reaches it through http_proxy=http://127.0.0.1:PORT, so the request path is the whole URL.
import datetime
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

PAGE_SIZE = 3
QUOTES = os.path.join(os.path.dirname(os.path.abspath(__file__)), "quotes")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if not url.path.endswith("/table.csv"):
            return self.send_error(404)
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        path = os.path.join(QUOTES, q["s"] + ".csv")
        if not os.path.isfile(path):
            return self.send_error(404)
        with open(path, newline="") as f:
            header, *rows = f.read().splitlines()
        start = datetime.date(int(q["c"]), int(q["a"]) + 1, int(q["b"])).isoformat()
        end = datetime.date(int(q["f"]), int(q["d"]) + 1, int(q["e"])).isoformat()
        rows = [r for r in rows if start <= r.split(",")[0] <= end]
        skip = int(q["y"])
        body = "".join(line + "\n" for line in [header] + rows[skip:skip + PAGE_SIZE]).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/csv")
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
