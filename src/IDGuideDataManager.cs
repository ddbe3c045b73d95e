/*
 * Disposable contract with one call, createMindDataTree, which takes no arguments.
 */
using System;

public interface IDGuideDataManager : IDisposable
{
    void createMindDataTree();
}
