#!/usr/bin/env bash
# Puts the Arimo TTF files that data/fonts/fonts.json lists into a data folder's fonts/0/,
# taken from the npm package @expo-google-fonts/arimo (the build's npm cache when it is there).
set -e
here="$(cd "$(dirname "$0")" && pwd)"
dest="${1:-$here/data}/fonts/0"
mkdir -p "$dest"
pkg="$here/../../003_SyleTia/obj/npm/node_modules/@expo-google-fonts/arimo"
if [ ! -d "$pkg" ]; then
    tmp="$(mktemp -d)"
    (cd "$tmp" && npm pack --silent @expo-google-fonts/arimo@0.4.3 >/dev/null && tar xzf expo-google-fonts-arimo-0.4.3.tgz)
    pkg="$tmp/package"
fi
cp "$pkg/400Regular/Arimo_400Regular.ttf" "$pkg/700Bold/Arimo_700Bold.ttf" "$dest/"
ls -l "$dest"
