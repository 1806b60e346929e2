/*
 * Parameterless callback type used to signal that a worker thread has finished.
 */
namespace LoadLogFileCANLib {
    public delegate void DelegateThreadFinished();
}
