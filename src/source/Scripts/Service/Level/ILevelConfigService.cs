/*
 * A level config service that is requested and reports completion through a callback.
 */
using System;

public interface ILevelConfigService {
    void request();
    void onComplete(Action onCompleteAction);
}
