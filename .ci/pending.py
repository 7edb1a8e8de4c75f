#!/usr/bin/env python3
"""Keeps src/Pending.props, the files not in the build yet: builds, moves every file that
reports an error into the list, and repeats until the build is clean.
  python3 .ci/pending.py          # recompute the list from scratch (starts from all of src/)
  python3 .ci/pending.py --keep   # start from the current list (only adds)
"""
import os, re, subprocess, sys
root = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
props = os.path.join(root, "src", "Pending.props")
err = re.compile(r"^(.*?\.cs)\(\d+,\d+\): error (CS\d+)", re.M)

def write(files):
    with open(props, "w") as f:
        f.write("<Project>\n  <ItemGroup>\n")
        for p in sorted(files):
            f.write('    <PendingFile Include="%s" />\n' % p)
        f.write("  </ItemGroup>\n</Project>\n")

def build():
    r = subprocess.run(["dotnet", "build", os.path.join(root, "src", "Program.csproj"), "-nologo", "-v:q", "-clp:NoSummary"],
                       capture_output=True, text=True)
    out = r.stdout + r.stderr
    files = set()
    for m in err.finditer(out):
        p = os.path.relpath(os.path.abspath(m.group(1).strip()), os.path.join(root, "src"))
        files.add(p)
    if r.returncode != 0 and not files:
        sys.exit("build failed outside src/:\n" + out[-4000:])
    return files

pending = set()
if "--keep" in sys.argv:
    pending = set(re.findall(r'Include="([^"]+)"', open(props).read()))
write(pending)
while True:
    bad = build()
    if not bad:
        break
    pending |= bad
    write(pending)
    print("pending:", len(pending), flush=True)
print("clean; pending files:", len(pending))
