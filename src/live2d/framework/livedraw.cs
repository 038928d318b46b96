/*
 * Lists eye-blink states and declares the platform hooks that load bytes, strings, models and
 * textures and write logs.
 */
using live2d;

namespace live2d.framework
{
    enum EYE_STATE
    {
        STATE_FIRST = 0,
        STATE_INTERVAL = 1,
        STATE_CLOSING = 2,
        STATE_CLOSED = 3,
        STATE_OPENING = 4,
    }

    public interface IPlatformManager
    {
        byte[] loadBytes(string path);
        string loadString(string path);
        ALive2DModel loadLive2DModel(string path);
        void loadTexture(ALive2DModel model, int no, string path);
        void log(string txt);
    }

};
