/*
 * Disposable contract with init and loadAtlasAddtive, which takes one atlas name.
 */
using System;

public interface IAdditiveAtlasLoader : IDisposable
{
    void init();
    void loadAtlasAddtive(string atlasname);
}
