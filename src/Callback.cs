// Parameterless notification, used by actor animation events and player data refreshes.
public delegate void Callback();
