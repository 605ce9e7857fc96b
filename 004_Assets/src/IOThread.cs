/*
 * Writes queued byte buffers to files in a configured folder on a background thread, one file at a
 * time. Callers enqueue through Write, and Update starts a new writer thread only when a folder is
 * set and no earlier writer is still alive, so files land in queue order.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class IOThread : MonoBehaviour
{
    private bool _initialized;
    /// <summary>
    /// Static, so GetPath uses whichever folder was last passed to SetupIO.
    /// </summary>
    public static string IOPath { get; private set; }

    public static string GetPath(string fileName)
    {
        return Path.Combine(IOPath, fileName);
    }

    private class Fifo
    {
        public string Path;
        public byte[] Content;
    }

    public void SetupIO(string outputFolder)
    {
        // A null or empty folder is ignored, which leaves writing disabled.
        if (!string.IsNullOrEmpty(outputFolder))
        {
            IOPath = outputFolder;
            _initialized = true;
        }
    }

    public void Write(string fileName, byte[] content)
    {
        _fileQueue.Enqueue(new Fifo() { Path = GetPath(fileName), Content = content });
    }

    private Queue<Fifo> _fileQueue;

    void Awake()
    {
        _fileQueue = new Queue<Fifo>();
    }

    private Thread _writingThread;

    void Update()
    {
        if (_initialized && _fileQueue.Count > 0)
        {
            if (_writingThread == null || !_writingThread.IsAlive)
            {
                // Dequeued here so the thread lambda captures only this entry, not the shared
                // queue.
                var fifo = _fileQueue.Dequeue();
                var val = (int)(Time.deltaTime * 1000f);
                _writingThread = new Thread(() =>
                {
                    File.WriteAllBytes(fifo.Path, fifo.Content);
                });
                _writingThread.Start();
                DebugLog.Info("Writing to {0} @ {1}, wait time is {2} ms", fifo.Path, Time.frameCount, val);
            }
        }
    }
}
