#!/bin/sh
# LaunchDMG.sh: a data file of the Mac app, beside ExtRsrc/ in its data folder (Application.dataPath).
# AutoUpdater starts it on Install with the process name and the downloaded installer's path, reads its output
# and quits the program; macOS's open mounts the .dmg and shows the window the install steps describe.
open "$2"
