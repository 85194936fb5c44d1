namespace lorrivik {
    // Member Visibility.Internal
    internal unsafe delegate int NativeCallback(void* first, void* second);
}
