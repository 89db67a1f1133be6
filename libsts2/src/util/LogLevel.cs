/*
 * Levels are ordered by value, from OFF at 100 down to ALL at 0.
 */
namespace com.brirenix.idm.sts.library.util {
    public enum LogLevel {

        OFF = 100,
        ERROR = 75,
        INFO = 50,
        ALL = 0
    }
}
