# Stand-in for the Updater's update server (http://downloads.example/gamecontent/bto2/), which can't be had here.
# Serves the folder stubs/server/ on 127.0.0.1 (port as first argument, 8080 when none), also when asked as an
# HTTP proxy, whose request line holds the whole URL: that URL's path is looked up under stubs/server/.
import functools, http.server, os, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
	def translate_path(self, path):
		return super().translate_path(urllib.parse.urlsplit(path).path)


root = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'server')
port = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
http.server.HTTPServer(('127.0.0.1', port), functools.partial(Handler, directory=root)).serve_forever()
