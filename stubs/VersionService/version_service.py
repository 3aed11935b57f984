#!/usr/bin/env python3
# Stand-in for the version web service (Versions.asmx, in ASP.NET's default namespace http://tempuri.org/):
# answers SOAP 1.1 CurrentReleaseVersion(productName) from the PRODUCT=VERSION pairs it is started with,
# a SOAP fault for an unknown product.
# Usage: python3 version_service.py --port 8077 PRODUCT=9.9.9.9
import argparse
import http.server
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

NS = "http://tempuri.org/"
SOAP_NS = "http://schemas.xmlsoap.org/soap/envelope/"
ENVELOPE = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="' + SOAP_NS + '">'
            '<soap:Body>{0}</soap:Body></soap:Envelope>')


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    versions = {}

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        action = self.headers.get("SOAPAction", "").strip('"')
        if action != NS + "CurrentReleaseVersion":
            return self.fault("soap:Client", "Server did not recognize the value of HTTP Header SOAPAction: " + action)
        try:
            product = ET.fromstring(body).findtext(
                "{%s}Body/{%s}CurrentReleaseVersion/{%s}productName" % (SOAP_NS, NS, NS)) or ""
        except ET.ParseError as err:
            return self.fault("soap:Client", "Bad request: %s" % err)
        if product not in self.versions:
            return self.fault("soap:Server", "Unknown product: " + product)
        self.reply(200, '<CurrentReleaseVersionResponse xmlns="%s"><CurrentReleaseVersionResult>%s'
                        '</CurrentReleaseVersionResult></CurrentReleaseVersionResponse>'
                   % (NS, escape(self.versions[product])))

    def fault(self, code, text):
        self.reply(500, "<soap:Fault><faultcode>%s</faultcode><faultstring>%s</faultstring><detail /></soap:Fault>"
                   % (code, escape(text)))

    def reply(self, status, content):
        data = ENVELOPE.format(content).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the version web service.")
    parser.add_argument("--port", type=int, default=8077)
    parser.add_argument("products", nargs="+", metavar="PRODUCT=VERSION")
    args = parser.parse_args()
    Handler.versions = dict(p.split("=", 1) for p in args.products)
    http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()


if __name__ == "__main__":
    main()
