public enum StripAnimState
{
	isClosed,
	isOpening,
	isOpen,
	isClosing
}
