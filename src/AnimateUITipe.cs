/* animation settings */
public enum AnimateUITipe { move,scale, rotate, fade,fadeCanvasGroup, color, colorOutline }
