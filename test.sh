#!/usr/bin/env bash
# Builds every part, stub and test project, then runs each test assembly under Mono with the xunit
# console runner (inside one Xvfb, for the WinForms tests). Ends with the line "N passed, N failed".
set -u
cd "$(dirname "$0")"
# One X server for the whole run (the WinForms tests need a display).
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a -s "-screen 0 1280x1024x24" bash "$0" "$@"
fi
dotnet build PELRIMEX.sln -nologo -v q -clp:ErrorsOnly || exit 1
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results=$(mktemp -d)
passed=0
failed=0
status=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  name=$(basename "$dll" .dll)
  # Mono may hang unloading the test domain (a timer thread aborted mid-sort), or crash (SIGSEGV) as the
  # runner ends: then run it again.
  for attempt in 1 2; do
    timeout -k 10 300 mono "$runner" "$dll" -noshadow -nologo -xml "$results/$name.xml"
    rc=$?
    [ "$rc" -eq 124 ] || [ "$rc" -eq 137 ] || [ "$rc" -eq 139 ] || break
  done
  [ "$rc" -eq 0 ] || status=1
  if [ -f "$results/$name.xml" ]; then
    read -r p f < <(python3 -c 'import sys,xml.etree.ElementTree as E
r=E.parse(sys.argv[1]).getroot()
print(sum(int(a.get("passed")) for a in r.iter("assembly")), sum(int(a.get("failed")) for a in r.iter("assembly")))' "$results/$name.xml")
    passed=$((passed + p))
    failed=$((failed + f))
  else
    status=1
  fi
done
rm -rf "$results"
[ "$failed" -eq 0 ] || status=1
echo "$passed passed, $failed failed"
exit $status
