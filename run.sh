#!/usr/bin/env bash
# Builds the program and its stand-ins (stubs/), lays the settings in place and runs Calibflash,
# the Flash75 example or the tests under Mono.
#   ./run.sh build | test | calibflash | example IMAGEFOLDER [PAUSELAYER]
set -eu
ROOT=$(cd "$(dirname "$0")" && pwd)
STUBS="$ROOT/stubs/build"
SETTINGS="/Fenrilia Software/MT Path"
PIDS=""
trap '[ -z "$PIDS" ] || kill $PIDS 2>/dev/null || true' EXIT

build() {
	dotnet build "$ROOT/tests/Tests.csproj" -nologo -v q -clp:"ErrorsOnly;NoSummary"
	dotnet build "$ROOT/example/Flash75Example.csproj" -nologo -v q -clp:"ErrorsOnly;NoSummary"
	mkdir -p "$STUBS"
	gcc -shared -fPIC -O2 -o "$STUBS/winapi.so" "$ROOT/stubs/winapi.c" -lX11
	ln -sf winapi.so "$STUBS/libuser32.so"
	gcc -shared -fPIC -O2 -o "$STUBS/ptyshim.so" "$ROOT/stubs/ptyshim.c" -ldl
}

# The shipped settings go where the program reads them; files already there are kept.
settings() {
	mkdir -p "$SETTINGS"
	cp -rn "$ROOT/002_TelroNia/settings/." "$SETTINGS/"
}

# The current X display, or a two-screen Xvfb (the second screen is the projector).
display() {
	[ -z "${DISPLAY:-}" ] || return 0
	local n=90
	while [ -e "/tmp/.X11-unix/X$n" ]; do n=$((n + 1)); done
	Xvfb ":$n" -screen 0 1024x768x24 -screen 1 1024x768x24 +xinerama -nolisten tcp >/dev/null 2>&1 &
	PIDS="$PIDS $!"
	export DISPLAY=":$n"
	while [ ! -e "/tmp/.X11-unix/X$n" ]; do kill -0 $! || exit 1; sleep 0.1; done
}

# The controller stand-in, linked as the configured COM port in the folder the program runs in.
controller() {
	local com
	com=$(grep -i '^COMNO=' "$SETTINGS/FPTB/PCNATIV.SYS" | cut -d= -f2 | tr -d '\r')
	rm -f "$1/COM$com"
	python3 "$ROOT/stubs/controller.py" "$1/COM$com" "$2" &
	PIDS="$PIDS $!"
	while [ ! -L "$1/COM$com" ]; do kill -0 $! || exit 1; sleep 0.1; done
}

run_mono() {
	MONO_IOMAP=all LD_PRELOAD="$STUBS/winapi.so $STUBS/ptyshim.so" LD_LIBRARY_PATH="$STUBS" mono "$@"
}

case "${1:-}" in
build)
	build ;;
test)
	build; settings; display
	cd "$ROOT/tests/bin/Debug/net48"
	rm -f controller_memory.txt
	controller . controller_memory.txt
	set +e
	run_mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" Tests.dll -parallel none | tee xunit.log
	status=${PIPESTATUS[0]}
	set -e
	sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' xunit.log | tail -1 |
		{ read -r total errors failed skipped && echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed"; }
	exit "$status" ;;
calibflash)
	build; settings; display
	cd "$ROOT/002_TelroNia/bin/Debug/net48"
	controller . controller_memory.txt
	run_mono Calibflash.exe ;;
example)
	build; settings; display
	cd "$ROOT/example/bin/Debug/net48"
	controller . controller_memory.txt
	run_mono Flash75Example.exe "${@:2}" ;;
*)
	echo "usage: $0 build | test | calibflash | example IMAGEFOLDER [PAUSELAYER]" >&2
	exit 2 ;;
esac
