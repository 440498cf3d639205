# Stand-in for the game's time server (time.cgi; not rebuilt): any GET answers 200, text/plain,
# "yyyy-MM-dd HH:mm:ss" of now (local time), or of the DATE given on the command line.
# Usage: python3 stubs/time_server.py PORT [DATE]   e.g. 8080 "2026-12-15 08:30:00" or 8080 2026-12-15
import sys
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

FORMAT = "%Y-%m-%d %H:%M:%S"
fixed_date = None


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        text = fixed_date or datetime.now().strftime(FORMAT)
        body = text.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


def main():
    global fixed_date
    if len(sys.argv) not in (2, 3):
        sys.exit("usage: time_server.py PORT [DATE]")
    port = int(sys.argv[1])
    if len(sys.argv) == 3:
        date = sys.argv[2].strip()
        if len(date) == 10:
            date += " 00:00:00"
        try:
            datetime.strptime(date, FORMAT)
        except ValueError:
            sys.exit("DATE must be yyyy-MM-dd or yyyy-MM-dd HH:mm:ss, not %r" % sys.argv[2])
        fixed_date = date
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("time server on 127.0.0.1:%d" % port, flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
