#!/usr/bin/env bash
# Builds the site, starts it with start.sh on a port of its own and checks its pages and web service with curl.
set -u
cd "$(dirname "$0")"
dotnet build -nologo -v q || exit 1
export PORT=${TEST_PORT:-8181}
url=http://127.0.0.1:$PORT
tmp=$(mktemp -d)
mkdir -p Files/test-1 Files/test-2/sub
printf 'some text\n' > Files/test-2/a.txt
head -c 300 /dev/urandom > Files/test-2/b.png
chmod 444 Files/test-2/b.png; chattr +i Files/test-2/b.png 2>/dev/null
printf 'nested\n' > 'Files/test-2/sub/x & y #1.txt'
printf 'data' > Files/test-2/c.unknown
./start.sh > "$tmp/site.log" 2>&1 &
site=$!
trap 'kill $site; wait $site; chattr -i Files/test-2/b.png 2>/dev/null; rm -rf Files/test-1 Files/test-2 "$tmp"' EXIT
for i in $(seq 60); do curl -sf -o /dev/null "$url/FileManager/Default.aspx" && break; sleep 1; done

pass=0 fail=0
check() { local name=$1; shift; if "$@"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $name"; fi; }
soap() {
    curl -s -H 'Content-Type: text/xml; charset=utf-8' -H "SOAPAction: \"http://RalriNo.net/$1\"" "$url/WebService.asmx" --data \
        "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><$1 xmlns=\"http://RalriNo.net/\">${2-}</$1></soap:Body></soap:Envelope>"
}

page=$(curl -s "$url/FileManager/Default.aspx")
check "page hosts the .xap" grep -q '<param name="source" value="ClientBin/IXTETORFileManager.xap"' <<<"$page"
check "page includes Silverlight.js" grep -q '<script src="/FileManager/Silverlight.js"' <<<"$page"
check "GetLocalFolders lists the folders in name order" grep -q 'test-1</FolderName>.*test-2</FolderName>' <<<"$(soap GetLocalFolders)"
check "GetLocalFiles lists the files in name order with their links" \
    grep -q "<FileName>a.txt</FileName><FilePath>$url/DownloadFile.aspx?FilePath=test-2&amp;FileName=a.txt</FilePath>.*<FileName>b.png</FileName>" \
    <<<"$(soap GetLocalFiles '<FolderPath>test-2</FolderPath>')"
link=$(soap GetLocalFiles '<FolderPath>test-2/sub</FolderPath>' | grep -o '<FilePath>[^<]*' | sed 's/<FilePath>//; s/&amp;/\&/g')
check "a nested folder's link downloads its file" cmp -s 'Files/test-2/sub/x & y #1.txt' <(curl -s "$link")
check "GetLocalFiles of a missing folder is a SOAP fault" grep -q '<soap:Fault>' <<<"$(soap GetLocalFiles '<FolderPath>none</FolderPath>')"

headers=$(curl -s -D - -o "$tmp/b.png" "$url/DownloadFile.aspx?FilePath=test-2&FileName=b.png")
check "download gives a read-only file's bytes" cmp -s Files/test-2/b.png "$tmp/b.png"
check "download is an attachment of the extension's type" grep -qzi 'Content-Type: image/png.*content-disposition: attachment; filename=b.png' <<<"$headers"
check "an unknown extension is application/octet-stream" grep -qi 'Content-Type: application/octet-stream' \
    <<<"$(curl -s -D - -o /dev/null "$url/DownloadFile.aspx?FilePath=test-2&FileName=c.unknown")"
check "a missing file shows its message on the page" grep -qz 'Content-Type: text/html.*<span id="lblDisplayFilesError">Could not find file' \
    <<<"$(curl -s -i "$url/DownloadFile.aspx?FilePath=test-2&FileName=none.txt")"
check "a file outside Files/ gives only the empty page" grep -qz '^<html>.*<span id="lblDisplayFilesError"></span>' <<<"$(curl -s "$url/DownloadFile.aspx?FilePath=test-2&FileName=/etc/passwd")"

echo "$pass passed, $fail failed"
[ "$fail" -eq 0 ]
