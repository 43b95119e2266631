// Files of the BRILERO.Module.* and BRILERO.UI.* namespaces name the settings classes as
// Settings.X; outside BRILERO.Core that name needs this alias.
global using Settings = BRILERO.Core.Settings;
