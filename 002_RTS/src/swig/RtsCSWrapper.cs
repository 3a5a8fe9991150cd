namespace RTS.swig {
}
