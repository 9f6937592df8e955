using UnityEngine;
using System;
using System.IO;

/// <summary>
/// File Action
/// </summary>
public delegate void FileAction(Stream stream);
