// Bridge for SQLite4Unity3d (the SQLite wrapper of the Unity project): its API is served by the
// sqlite-net-pcl package (namespace SQLite), so the game's `using SQLite4Unity3d;` lines reach it here.
global using SQLite;

namespace SQLite4Unity3d { }
