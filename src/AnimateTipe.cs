/* animation settings */
public enum AnimateTipe { move, scale, rotate, fade, fadeCanvasGroupUI }
