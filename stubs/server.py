#!/usr/bin/env python3
"""Stand-in for the outside services that BeltaZo calls, on one local port:
- the Microsoft Translator API v3 and its token service (under /microsoft/),
- the Google Cloud Translation API v2 (under /language/translate/),
- the vendor's download folder (under /update/, the files of stubs/update).
It translates word by word from stubs/glossary.tsv; an unknown word stays as it is.

Usage: python3 stubs/server.py PORT [GOOGLE_CHARACTER_BUDGET]
PORT 0 picks a free port. It makes a service-account file with a new RSA key (openssl) for the
Google client, then prints the settings that point BeltaZo at it, one NAME=VALUE a line.
"""
import gzip
import json
import os
import re
import subprocess
import sys
import tempfile
import threading
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

HERE = os.path.dirname(os.path.abspath(__file__))


def load_glossary():
    names, words = {}, []
    with open(os.path.join(HERE, "glossary.tsv"), encoding="utf-8") as f:
        rows = [line.rstrip("\n").split("\t") for line in f if not line.startswith("#")]
    codes = rows[0][1:]
    for row in rows[1:]:
        entry = dict(zip(codes, row[1:]))
        if row[0] == "*":
            words.append(entry)
        else:
            names[row[0]] = entry
    return codes, names, words


CODES, NAMES, WORDS = load_glossary()
TOKENS = set()
LOCK = threading.Lock()
google_budget = int(sys.argv[2]) if len(sys.argv) > 2 else 100000


def translate(text, source, target):
    def word(match):
        token = match.group(0)
        for entry in WORDS:
            if entry[source].lower() == token.lower():
                result = entry[target]
                return result[:1].upper() + result[1:] if token[:1].isupper() else result
        return token
    return re.sub(r"\w+", word, text)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, format, *args):
        pass

    def answer(self, status, body, content_type="application/json; charset=utf-8"):
        data = body if isinstance(body, bytes) else (body if isinstance(body, str) else json.dumps(body)).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def body(self):
        data = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        if self.headers.get("Content-Encoding") == "gzip":
            data = gzip.decompress(data)
        return json.loads(data) if data else None

    def microsoft_error(self, status, code, message):
        self.answer(status, {"error": {"code": code, "message": message}})

    def google_error(self, status, reason, message):
        self.answer(status, {"error": {"code": status, "message": message,
                                       "errors": [{"domain": "global", "reason": reason, "message": message}]}})

    def do_GET(self):
        self.route("GET")

    def do_POST(self):
        self.route("POST")

    def route(self, method):
        url = urlparse(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        path = url.path
        if path == "/microsoft/sts/v1.0/issueToken" and method == "POST":
            self.body()
            if not self.headers.get("Ocp-Apim-Subscription-Key"):
                return self.microsoft_error(401, 401000, "The subscription key is missing.")
            token = uuid.uuid4().hex
            with LOCK:
                TOKENS.add(token)
            return self.answer(200, token, "text/plain; charset=utf-8")
        if path.startswith("/microsoft/"):
            return self.microsoft(method, path[len("/microsoft/"):], query)
        if path.startswith("/language/translate/v2"):
            return self.google(method, path[len("/language/translate/v2"):], query)
        if path.startswith("/update/") and method == "GET":
            file = os.path.join(HERE, "update", os.path.basename(path))
            if os.path.isfile(file):
                with open(file, "rb") as f:
                    return self.answer(200, f.read(), "application/octet-stream")
        self.answer(404, {"error": "not found"})

    def microsoft(self, method, path, query):
        body = self.body() if method == "POST" else None
        authorization = self.headers.get("Authorization", "")
        if not authorization.startswith("Bearer ") or authorization[len("Bearer "):] not in TOKENS:
            return self.microsoft_error(401, 401000, "The request is not authorized because credentials are missing or invalid.")
        if query.get("api-version") != "3.0":
            return self.microsoft_error(400, 400021, "The API version parameter is missing or invalid.")
        if path == "languages" and method == "GET":
            shown = (self.headers.get("Accept-Language") or "en")[:2].lower()
            shown = shown if shown in CODES else "en"
            return self.answer(200, {"translation": {code: {"name": NAMES[code][shown], "nativeName": NAMES[code][code], "dir": "ltr"}
                                                     for code in CODES}})
        if path == "translate" and method == "POST":
            source, target = query.get("from"), query.get("to")
            if source not in CODES:
                return self.microsoft_error(400, 400035, "The source language is not valid.")
            if target not in CODES:
                return self.microsoft_error(400, 400036, "The target language is not valid.")
            return self.answer(200, [{"translations": [{"text": translate(item["Text"], source, target), "to": target}]}
                                     for item in body])
        self.microsoft_error(404, 404001, "The requested resource was not found.")

    def google(self, method, path, query):
        global google_budget
        body = self.body() if method == "POST" else None
        if not self.headers.get("Authorization", "").startswith("Bearer "):
            return self.google_error(401, "authError", "Request had invalid authentication credentials.")
        if path == "/languages" and method == "GET":
            shown = query.get("target", "en")
            if shown not in CODES:
                return self.google_error(400, "invalid", "Invalid Value")
            return self.answer(200, {"data": {"languages": [{"language": code, "name": NAMES[code][shown]} for code in CODES]}})
        if path == "" and method == "POST":
            texts = body["q"] if isinstance(body["q"], list) else [body["q"]]
            source, target = body.get("source"), body.get("target")
            if source not in CODES or target not in CODES:
                return self.google_error(400, "invalid", "Invalid Value")
            with LOCK:
                spent = sum(len(t) for t in texts)
                if spent > google_budget:
                    return self.google_error(403, "dailyLimitExceeded", "Daily Limit Exceeded")
                google_budget -= spent
            return self.answer(200, {"data": {"translations": [{"translatedText": translate(t, source, target)} for t in texts]}})
        self.google_error(404, "notFound", "Not Found")


def make_credentials():
    folder = tempfile.mkdtemp(prefix="beltazo-stubs-")
    key = subprocess.run(["openssl", "genpkey", "-algorithm", "RSA", "-pkeyopt", "rsa_keygen_bits:2048"],
                         check=True, capture_output=True, text=True).stdout
    path = os.path.join(folder, "service-account.json")
    with open(path, "w") as f:
        json.dump({"type": "service_account", "project_id": "beltazo-stubs", "private_key_id": uuid.uuid4().hex,
                   "private_key": key, "client_email": "translator@beltazo-stubs.iam.gserviceaccount.com",
                   "client_id": "1", "token_uri": "http://127.0.0.1/token"}, f)
    return path


def main():
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    base = "http://127.0.0.1:%d/" % server.server_address[1]
    print("BELTAZO_MICROSOFT_URL=" + base + "microsoft/")
    print("BELTAZO_MICROSOFT_TOKEN_URL=" + base + "microsoft/sts/v1.0/issueToken")
    print("BELTAZO_GOOGLE_URL=" + base + "language/translate/")
    print("BELTAZO_UPDATE_URL=" + base + "update/")
    print("GOOGLE_APPLICATION_CREDENTIALS=" + make_credentials(), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
