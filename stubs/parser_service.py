#!/usr/bin/env python3
"""Stand-in for the outside parsing service that ParserInterrogator asks (it can't be reached here).

Serves GET <any path>?q=<phrase> on 127.0.0.1 (port 8765, or the first argument) with a CoNLL-X
table computed from the phrase: one token a line, words and punctuation apart, ten tab-separated
columns (id, form, lemma, coarse tag, tag, features, head, relation, projective head, projective
relation). The tag comes from a small rule on the word; the first verb (else the first word) is the
root, with head 0; an article or preposition hangs on the word after it, every other token on the
root, so the heads form one tree.
"""
import re
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse

ARTICLES = {"il", "lo", "la", "i", "gli", "le", "un", "uno", "una", "l"}
PREPOSITIONS = {"di", "a", "da", "in", "con", "su", "per", "tra", "fra", "del", "della", "al", "nel"}
CONJUNCTIONS = {"e", "ma", "o", "se", "che", "anche"}
PRONOUNS = {"io", "tu", "lui", "lei", "noi", "voi", "loro", "ci", "mi", "ti", "si", "vi", "ne"}
ADVERBS = {"non", "no", "molto", "poco"}
VERBS = {"vuole", "piove", "apro", "vedo", "ho", "ha", "è", "sono"}


def tag(word):
    w = word.lower()
    if re.fullmatch(r"\W+", w):
        return "F"
    if w in ARTICLES:
        return "R"
    if w in PREPOSITIONS:
        return "E"
    if w in CONJUNCTIONS:
        return "C"
    if w in PRONOUNS:
        return "P"
    if w in ADVERBS:
        return "B"
    if w in VERBS or re.search(r"(are|ere|ire|ato|uto|ito)$", w):
        return "V"
    return "S"


def table(phrase):
    tokens = re.findall(r"\w+|[^\w\s]", phrase)
    tags = [tag(t) for t in tokens]
    root = tags.index("V") if "V" in tags else 0
    rows = []
    for i, (token, t) in enumerate(zip(tokens, tags)):
        if i == root:
            head = 0
        elif t in ("R", "E") and i + 1 < len(tokens) and tags[i + 1] != "F":
            head = i + 2
        else:
            head = root + 1
        relation = "ROOT" if head == 0 else ("punc" if t == "F" else "mod")
        rows.append("\t".join([str(i + 1), token, token.lower(), t, t, "_", str(head), relation, "_", "_"]))
    return "\n".join(rows) + "\n"


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        phrase = parse_qs(urlparse(self.path).query).get("q", [""])[0]
        body = table(phrase).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
    HTTPServer(("127.0.0.1", port), Handler).serve_forever()
